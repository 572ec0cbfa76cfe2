// Stand-in for the SpriteManager 2 sprite library: PackedSprite, a sprite playing named frame animations.
using UnityEngine;

public class PackedSprite : SpriteBase
{
	public UVAnimation[] animations = new UVAnimation[0];
	public bool playAnimOnStart;
	public int defaultAnim;

	private UVAnimation curAnim;
	private int curFrame;
	private float fps;
	private float timer;
	private bool playing;
	private AnimFrameDelegate frameDelegate;

	public int CurAnimFrame
	{
		get { return curFrame; }
	}

	public override void Start()
	{
		base.Start();
		if (playAnimOnStart)
		{
			PlayAnim(defaultAnim);
		}
	}

	public UVAnimation GetAnim(string name)
	{
		foreach (UVAnimation anim in animations)
		{
			if (anim.name == name)
			{
				return anim;
			}
		}
		return null;
	}

	public UVAnimation GetCurAnim()
	{
		return curAnim;
	}

	// An unknown name or index plays nothing and leaves the sprite as it was.
	public void PlayAnim(string name)
	{
		Play(GetAnim(name));
	}

	public void PlayAnim(int index)
	{
		Play(index >= 0 && index < animations.Length ? animations[index] : null);
	}

	private void Play(UVAnimation anim)
	{
		if (anim == null)
		{
			return;
		}
		curAnim = anim;
		fps = anim.framerate;
		timer = 0f;
		playing = true;
		ShowFrame(0);
	}

	public void StopAnim()
	{
		playing = false;
		curFrame = 0;
	}

	public void SetCurFrame(int frame)
	{
		timer = 0f;
		ShowFrame(frame);
	}

	public void SetFramerate(float framerate)
	{
		fps = framerate;
	}

	public void SetAnimFrameDelegate(AnimFrameDelegate del)
	{
		frameDelegate = del;
	}

	private void ShowFrame(int frame)
	{
		curFrame = frame;
		if (frameDelegate != null)
		{
			frameDelegate(this, frame);
		}
	}

	// LateUpdate, as subclasses (HudElement) have their own Update.
	private void LateUpdate()
	{
		if (!playing)
		{
			return;
		}
		timer += Time.deltaTime;
		while (playing && timer >= 1f / fps)
		{
			timer -= 1f / fps;
			if (curFrame + 1 < curAnim.frameCount)
			{
				ShowFrame(curFrame + 1);
			}
			else
			{
				// At the last frame this stub always stops. SpriteManager 2 animations can also
				// loop or play in reverse according to their settings, and advancing a frame there
				// changes the sprite's UVs, which ShowFrame never does.
				playing = false;
			}
		}
	}
}
