using System;

/// <summary>
/// The worm clusters a spawn pattern sends.
/// </summary>
[Serializable]
public class WormInterval
{
	public WormCluster[] wormClusters = new WormCluster[0];
	public string name = string.Empty;
}
