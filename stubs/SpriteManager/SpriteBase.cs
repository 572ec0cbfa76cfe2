// Stand-in for the SpriteManager 2 sprite library: SpriteBase, with the animation frame callback type.
public class SpriteBase : SpriteRoot
{
	public delegate void AnimFrameDelegate(SpriteBase sprite, int frame);
}
