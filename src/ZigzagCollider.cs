using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Zigzag objective: pillars queue with the side to pass; the marked one counts when it rises past with the player on that side.
/// </summary>
public class ZigzagCollider : MonoBehaviour
{
	private const float ARROW_OFFSET = 60f;
	private static List<PositionData> queue = new List<PositionData>();
	private static Vector3 lastPosition;

	/// <summary>
	/// Level position of the pillar queued last.
	/// </summary>
	public static Vector3 LastPosition
	{
		get { return lastPosition; }
	}

	public static void SetPosition(Side side, Destructible pillar)
	{
		lastPosition = Level.Singleton.transform.InverseTransformPoint(pillar.transform.position);
		queue.Add(new PositionData(side, pillar));
		if (queue.Count == 1)
			ShowArrows();
	}

	private static void ShowArrows()
	{
		Vector3 arrowPosition = queue[0].dObject.transform.position;
		arrowPosition.x += queue[0].side == Side.LEFT ? -ARROW_OFFSET : ARROW_OFFSET;
		ZigzagArrows.Show(arrowPosition, queue[0].side);
	}

	private void Awake()
	{
		PoolManager.resetPools += Reset;
	}

	private void OnDestroy()
	{
		PoolManager.resetPools -= Reset;
	}

	private void Reset()
	{
		queue.Clear();
		lastPosition = Vector3.zero;
		ZigzagArrows.Hide();
	}

	private void Update()
	{
		if (queue.Count == 0 || PauseManager.Paused)
			return;
		PositionData next = queue[0];
		if (next.dObject.health > 0 && next.dObject.transform.position.y < Player.Singleton.Position.y)
			return;
		if (next.dObject.health > 0 && (next.side == Side.LEFT) == (Player.Singleton.Position.x < next.dObject.transform.position.x))
			ObjectiveData.currentRun.pillarsZigZagged++;
		queue.RemoveAt(0);
		if (queue.Count > 0)
			ShowArrows();
		else
			ZigzagArrows.Hide();
	}
}
