using UnityEngine;

/// <summary>
/// The tournament button's badge with the number of open challenges; hidden when there are none.
/// </summary>
public class GrantooButton : MonoBehaviour {

	public TextSprite challengeCount;
	
	public void SetChallengeCount(int count) {
		if(count <= 0) {
			HideChallengeCount();
			return;
		}
		challengeCount.gameObject.SetActiveRecursively(true);
		challengeCount.SetText("" + count);
	}
	
	public void HideChallengeCount() {
		challengeCount.SetText("");
		challengeCount.gameObject.SetActiveRecursively(false);
	}
}
