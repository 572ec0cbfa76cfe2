/// <summary>
/// Credits screen whose back element returns the game to the startup state.
/// </summary>
public class CreditsUI : UIScreen {
	public HudElement back;
	
	protected override void StartFunction()
	{
		base.StartFunction();
		
		back.mouseReleased += Back;
	}
	
	void Back(object sender)
	{
		GameState.SetState(GState.STARTUP);
	}
}
