/// <summary>
/// Stores the awakened instance statically so SetPickupValue can label its child text "+val" and
/// reset its position, so it must run after AwakeFunction.
/// </summary>
public class SecondCollectedSprite : FloatingSprite
{
    private static FloatingSprite _instance;
    
    public static FloatingSprite Instance { get { return _instance; } }
    
    protected override void AwakeFunction()
    {
        _instance = this;
        SetPickupValue(1);
    }

    public static void SetPickupValue(int val)
    {
        _instance.GetComponentInChildren<TextSprite>().SetText("+" + val);
        // Negating Vector3.right times 500 gives (-500, 0, 0).
        _instance.transform.position = - UnityEngine.Vector3.right * 500;
    }
}
