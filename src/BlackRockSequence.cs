/*
 * Serializable data: a name, an array of shapes and a minimum spawn count.
 */
using System;

[Serializable]
public class BlackRockSequence
{
	public BlackRockShapes[] blackRockShapes = new BlackRockShapes[0];
	public int minSpawns;
	public string name = string.Empty;
}
