/*
 * Display row for one objective: text is word-wrapped into the text mesh within maxWidth, the
 * completed mark follows the objective's flag, and SetGoldCount shows a count with sparkles or
 * hides them for -1. Start hides the mark and the gold display.
 */
using UnityEngine;

public class ObjectiveEntry : MonoBehaviour {

	public PackedSprite icon;
	public PackedSprite bg;
	
	public TextMesh textMesh;
	
	public TextSprite goldCounter;
	public SpriteRoot goldNugget;

	public PackedSprite completed;
	
	public float maxWidth = 20;
	/// <summary>
	/// Static, so it is built once from the text mesh of the first entry whose Start runs and then
	/// shared by every row.
	/// </summary>
	private static TextSize textSize;
	
	public void SetObjective(Objective objective) {
		StringUtils.SetTextWordWrapped(textMesh, textSize, objective.description, maxWidth);
		
		
		if(objective.completed) {
			completed.renderer.enabled = true;
		}
		else {
			completed.renderer.enabled = false;
		}
	}
	
	public void SetDescription(string desc) {
		StringUtils.SetTextWordWrapped(textMesh, textSize, desc, maxWidth);
	}
	
	public void SetGoldCount(int count) {
		if(count == -1) {
			goldNugget.renderer.enabled = false;
			goldCounter.SetText(string.Empty);
			SparkleParticle.Disable();
		}
		else {
			// Sparkles are placed 10 units back along z from the row.
			SparkleParticle.SetPosition(transform.position - Vector3.forward * 10f);
			SparkleParticle.Enable();
			goldNugget.renderer.enabled = true;
			goldCounter.SetText(count.ToString());
		}
	}
	
	// Use this for initialization
	void Start () {
		completed.renderer.enabled = false;
		if(textSize == null)
		{
			textSize = new TextSize(textMesh);
		}
		goldNugget.renderer.enabled = false;
		goldCounter.SetText(string.Empty);
	}
}
