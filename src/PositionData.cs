/*
 * Pairs a Side with a Destructible object, both set by the constructor.
 */
using UnityEngine;

struct PositionData
{
	public Side side;
	public Destructible dObject;

	public PositionData( Side side, Destructible dObject )
	{
		this.side = side;
		this.dObject = dObject;
	}
}
