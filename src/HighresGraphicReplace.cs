/// <summary>
/// Graphics settings: FORCE_HIGHRES is the HD choice made in the graphics select scene;
/// STAGED_LOADING makes the loading screen wait for a tap between stages.
/// </summary>
public class HighresGraphicReplace
{
	public static bool FORCE_HIGHRES = false;
	public static bool STAGED_LOADING = false;
}
