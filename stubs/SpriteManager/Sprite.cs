// Stand-in for the SpriteManager 2 sprite library: Sprite, a single-frame sprite.
public class Sprite : SpriteBase
{
}
