using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// <para>Class controlling the startup consumables displayed at the top of the game screen.
/// Will check for input itself, and alert its caller when a choice has been made</para>
/// </summary>
public class StartupConsumables : MonoBehaviour{
	#region static vars
	private static StartupConsumables singleton=null;
	
	/// <summary>
	/// Returns if there are consumables displayed and still alive
	/// </summary>
	public static bool Alive{
		get {return activeIcons>0 && life>0;}
	}
	
	/// <summary>
	/// Number of active consumables
	/// </summary>
	internal static int activeIcons;
	
	private static Dictionary<string,int> bl;
	
	#endregion
	
	/// <summary>
	/// The time to display the consumables at the beginning of a run
	/// </summary>
	private const float displayTime=2.5f;
	
	#region references
	/// <summary>
	/// List of references to all consumable buttons
	/// </summary>
	public ConsumableButton[] icons;
	#endregion
	
	/// <summary>
	/// Remaining display time
	/// </summary>
	private static float life=0;
	
	/// <summary>
	/// Determines if the icons are moving out
	/// </summary>
	private bool movingOut=false;
	
	/// <summary>
	/// Width of each icon on the [0..1] viewport scale
	/// </summary>
	public float width=0.3f;
	
	/// <summary>
	/// Vertical start value of icons while moving out
	/// </summary>
	private float startY;
	
	/// <summary>
	/// Vertical end value of icons while moving out
	/// </summary>
	private float endY;
	
	/// <summary>
	/// Time value for the movement out
	/// </summary>
	private float t;
	
	/// <summary>
	/// Ray for future use
	/// </summary>
	private Ray r;
	
	/// <summary>
	/// RaycastHit for future use
	/// </summary>
	private RaycastHit hitInfo;
	
	/// <summary>
	/// Speed multiplier for the items moving out
	/// </summary>
	private const float MOVE_OUT_MULTIPLIER=2f;
	
	/// <summary>
	/// Distance for the items to move out
	/// </summary>
	private const float MOVE_OUT_DISTANCE=250f;
	
	
	private void Awake(){
		singleton=this;
		PoolManager.resetPools+=Reset;
		for(int i=0; i<icons.Length; i++){
			icons[i].icon.renderCamera=HudManager.UICamera;
		}
	}
	
	private void Start(){
		for(int i=0; i<icons.Length; i++){
			icons[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Bound to PoolManager.resetPools in Awake, so a pool reset drops all shown icons and zeroes
	/// the count.
	/// </summary>
	private void Reset(){
		activeIcons=0;
		for(int i=0; i<icons.Length; i++){
			icons[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	public static void CheckCollision(){
		singleton.CollisionCheck();
	}
	
	/// <summary>
	/// Only the first activeIcons buttons are deactivated, since icons fill the array from index
	/// zero.
	/// </summary>
	public static void Hide(){
		for(int i=0; i<activeIcons; i++){
			StartupConsumables.singleton.icons[i].gameObject.SetActiveRecursively(false);
		}
		activeIcons=0;
	}
	
	/// <summary>
	/// Returns true once t reaches 1 or nothing is shown, which tells Update to stop and hide.
	/// </summary>
	private bool MoveOut(float startY, float endY, float t){
		Vector3 pos;
		for(int i=0; i<activeIcons; i++){
			pos=StartupConsumables.singleton.icons[i].transform.position;
			// SmoothStep clamps t, so overshooting 1 leaves icons at endY instead of past it.
			pos.y=Mathf.SmoothStep(startY,endY,t);
			StartupConsumables.singleton.icons[i].transform.position=pos;
		}
		if(t>=1 || activeIcons==0){
		 	return true;
		}
		return false;
	}
	
	/// <summary>
	/// Check collision with the icons
	/// </summary>
	private void CollisionCheck(){
		if(MouseInputManager.MouseReleased(true)){
			r=HudManager.UICamera.ScreenPointToRay(MouseInputManager.MousePosition);
			// Layer mask 1<<17 limits the ray to layer 17, so only colliders there count as icon
			// hits.
			if(Physics.Raycast(r, out hitInfo, Mathf.Infinity, 1<<17)){
				// Dispatch is by collider name, which AddConsumable sets to the consumable name.
				switch(hitInfo.collider.name){
				case "headstart":
					Ground.Headstart();
					Hide();
					break;
				case "super_headstart":
					Ground.SuperHeadstart();
					Hide();
					break;
				case "resurrection":
					Player.Singleton.ActivateResurrection();
					Hide();
					break;
				case "magnet":
					Player.Singleton.ActivateMagnet();
					Hide();
					break;
				default:
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Displays another consumable to be added as long as the display time has not run out
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	public static void AddConsumable(string name){
		AddConsumable(name,displayTime,null,null,null);
	}
	
	public static void AddConsumable(string name, float displayTime){
		AddConsumable(name,displayTime,null,null,null);
	}
	
	
	/// <summary>
	/// Each call takes the next free slot; with more calls than icons, indexing at activeIcons
	/// throws.
	/// </summary>
	public static void AddConsumable(string name, float time, string topLeftText, string topRightText, string bottomText){
		if(StartUI.isTournamentRun)
			return;
		
		ConsumableButton cb=singleton.icons[activeIcons];
		cb.gameObject.SetActiveRecursively(true);
		cb.icon.PlayAnim(name);
		cb.icon.gameObject.name=name;
		// Shows the owned count of this item unless bottomText is given, which clears it below.
		cb.text.text=string.Empty+Inventory.ItemCount(name);
		// Only a null topLeftText hides the extra parts; an empty string keeps them active.
		if(topLeftText==null){
			for(int i=0; i<cb.additionals.Length; i++){
				cb.additionals[i].gameObject.active=false;
			}
		}
		
		if(!string.IsNullOrEmpty(topLeftText)){
			if(cb.topLeft){
				cb.topLeft.text=topLeftText;
			}
		}else{
			if(cb.topLeft){
				cb.topLeft.text=string.Empty;
			}
		}
		
		if(!string.IsNullOrEmpty(topRightText)){
			if(cb.topRight){
				cb.topRight.text=topRightText;
			}
		}else{
			if(cb.topRight){
				cb.topRight.text=string.Empty;
			}
		}
		
		if(!string.IsNullOrEmpty(bottomText)){
			if(cb.bottom){
				cb.bottom.text=bottomText;
			}
			cb.text.text=string.Empty;
		}else{
			if(cb.bottom){
				cb.bottom.text=string.Empty;
			}
		}

		// Lays the top row out centred on zero: left text, nugget, right text side by side.
		if(cb.topLeft && cb.topRight && cb.topNugget && topLeftText!=null)
		{
			TextSize topLeftSize = new TextSize(cb.topLeft);
			TextSize topRightSize = new TextSize(cb.topRight);

			float topLeftWidth = topLeftSize.GetTextWidth(cb.topLeft.text);
			float topNuggetWidth = cb.topNugget.width;
			float topRightWidth = topRightSize.GetTextWidth(cb.topRight.text);

			float topAllWidth = topLeftWidth + topNuggetWidth + topRightWidth;

			// With widths 2, 1 and 3, total 6, the centres are -2, -0.5 and 1.5.
			float topLeftPos = -topAllWidth*.5f + topLeftWidth * 0.5f;
			float topNuggetPos = topLeftPos + topLeftWidth * 0.5f + topNuggetWidth * 0.5f;
			float topRightPos = topNuggetPos + topNuggetWidth * 0.5f + topRightWidth * 0.5f;

			// Positions are applied after 0.05 seconds by the coroutine rather than at once.
			singleton.StartCoroutine(singleton.UpdatePositions(cb, 0.05f, topLeftPos, topNuggetPos, topRightPos));

		}

		activeIcons++;
		singleton.Reposition();
		// Each added icon restarts the display timer, so the last call sets how long all icons
		// stay.
		life=time;
	}

	IEnumerator UpdatePositions(ConsumableButton button, float delay, float leftX, float nuggetX, float rightX)
	{
		yield return new WaitForSeconds(delay);
		
		Vector3 pos = Vector3.zero;
		Utils.SetXPosition(ref pos, button.topNugget.transform, nuggetX);
		Utils.SetXPosition(ref pos, button.topLeft.transform, leftX);
		Utils.SetXPosition(ref pos, button.topRight.transform, rightX);
	}

	private void Update(){
		if(Alive){
			CheckCollision();
		}
		
		if(life>0 && !PauseManager.Paused){
			life-=GlobalTime.deltaTime;
			if(life<=0){
				movingOut=true;
				t=0;
				// The slide runs from the first icon's height up by MOVE_OUT_DISTANCE; all icons
				// share it.
				startY=icons[0].transform.position.y;
				endY=icons[0].transform.position.y+MOVE_OUT_DISTANCE;
			}
		}else{
			if(movingOut){
				// Uses Time.deltaTime, not GlobalTime, so the slide keeps running by real frame
				// time.
				t+=Time.deltaTime*MOVE_OUT_MULTIPLIER;
				if(MoveOut(startY,endY,t)){
					movingOut=false;
					Hide();
				}
			}
		}
	}
	
	/// <summary>
	/// Spreads icons one width apart around viewport point (0.5, 0.4).
	/// </summary>
	private void Reposition(){
		float dist=Vector3.Distance(
			HudManager.UICamera.ViewportToWorldPoint(Vector3.zero),
			HudManager.UICamera.ViewportToWorldPoint(Vector3.right)
		);
		float unitWorldWidth=dist*width;
		Vector3 center=HudManager.UICamera.ViewportToWorldPoint(new Vector3(0.5f,0.4f,0f));
		center.z=0;
		// With 3 icons and unit width 2, the first sits 2 left of centre and the others at 0 and
		// +2.
		center.x-=unitWorldWidth*(activeIcons-1)*0.5f;
		for(int i=0; i<activeIcons; i++){
			icons[i].transform.position=center+Vector3.right*unitWorldWidth*i;
		}
	}
}
