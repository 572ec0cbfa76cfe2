/*
 * Shows text messages one at a time by sliding a sprite from a point above its resting spot into
 * view, holding it there, and sliding it back up. The static entry point forwards to the most
 * recently awakened instance, which word-wraps the message and runs a per-frame chain of update
 * delegates: move in for about one second, wait two seconds, then move out. Messages that arrive
 * while one is showing wait in a first-in, first-out list.
 */
using UnityEngine;

public class Notification:MonoBehaviour {

	/// <summary>
	/// Assigned in Awake; DisplayNotification forwards every call to it.
	/// </summary>
	private static Notification _singleton;
	public Sprite sprite;
	public TextMesh text;
	private System.Collections.Generic.List<string> notifications=new System.Collections.Generic.List<string>();
	private Transform spriteTransform;
	private TextSize ts;
	private Vector3 inView;
	private Vector3 outView;
	private CallBack updateFunction;
	private bool notifying;
	private float timer;

	private void Awake() {
		_singleton=this;
		ts=new TextSize(text);
		spriteTransform=sprite.transform;
	}

	private void Start() {
		// Invoke finds CalculatePosition by its name string, so renaming that method stops the
		// positions from being set.
		Invoke("CalculatePosition",0.01f);
	}

	private void CalculatePosition() {
		inView=sprite.transform.position;
		// For example, a height of 2 puts the hidden point 2 units above the resting point.
		outView=sprite.transform.position+sprite.height*Vector3.up;
		spriteTransform.position=outView;
	}

	public static void DisplayNotification(string message) {
		_singleton.Notify(message);
	}

	private void Notify(string message) {
		// A message starts at once only when the queue is empty and nothing is showing; otherwise
		// it is queued.
		if(notifications.Count==0 && !notifying) {
			StartNotification(message);
		} else {
			notifications.Add(message);
		}
	}

	private void StartNotification(string msg) {
		// Wraps the text to 80% of the sprite width.
		StringUtils.SetTextWordWrapped(text,ts,msg,sprite.width*0.8f);
		updateFunction=MoveIn;
		notifying=true;
	}

	private void Update() {
		if(updateFunction!=null) {
			updateFunction();
		}
	}

	private void MoveIn() {
		timer+=Time.deltaTime;
		// Slerp clamps timer to 1, so the sprite stops at inView on the frame where timer reaches
		// 1.
		spriteTransform.position=Vector3.Slerp(outView,inView,timer);
		if(timer>=1) {
			timer=0;
			updateFunction=DisplayDelay;
		}
	}

	private void DisplayDelay() {
		timer+=Time.deltaTime;
		if(timer>2) {
			timer=0;
			updateFunction=MoveOut;
		}
	}

	private void MoveOut() {
		timer+=Time.deltaTime;
		spriteTransform.position=Vector3.Slerp(inView,outView,timer);
		if(timer>=1) {
			notifying=false;
			timer=0;
			if(notifications.Count==0) {
				updateFunction=null;
			} else {
				// Taking the front entry keeps messages in arrival order.
				StartNotification(notifications[0]);
				notifications.RemoveAt(0);
			}
		}
	}

}
