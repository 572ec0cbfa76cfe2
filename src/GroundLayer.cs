/*
 * Controls one scrolling ground strip. It slides up toward world y 0, then stays there and scrolls
 * its material's texture offset and _Depth instead. Ground calls AddDepth every frame and uses
 * FullScreen to drop the layers behind it. Init and Deactivated reset the material and particles
 * so the object can be reused from the pool.
 */
using UnityEngine;

public class GroundLayer : MonoBehaviour
{
	public float groundTilingX;
	public float groundTilingY;
	
	public LayerType type;
	
	internal ParticleSystem particles;
	
	public void SetDepth(float depth)
	{
		// sharedMaterial is changed, so every renderer that uses this material changes too.
		renderer.sharedMaterial.SetFloat("_Depth", depth);
		Vector2 offset = TextureOffset;
		// With a parent y scale of 1, a depth of 62.4 gives 62.4 / 31.2 = an offset of 2.
		float height = 31.2f * transform.parent.localScale.y;
		offset.y = (depth) / height;
		TextureOffset = offset;
	}
	
	public Vector2 TextureOffset
	{
		get
		{
			return renderer.sharedMaterial.mainTextureOffset;
		}
		set
		{
			renderer.sharedMaterial.mainTextureOffset = value;
		}
	}
	
	public bool FullScreen
	{
		get
		{
			return scrollDistance > 0;
		}
	}
	
	float scrollDistance;
	public void AddDepth(float delta)
	{
		if(transform.position.y < 0)
		{
			// For example, at y -3 with delta 5, the layer moves 3 to reach 0 and the other 2 goes
			// into scrollDistance.
			if(transform.position.y > -delta) // puts layer to 0 height if the deltaScroll is enough to pass the 0 mark
			{
				delta += transform.position.y;
				transform.Translate(0, -transform.position.y, 0, Space.World);
				scrollDistance += delta;
				SetDepth(scrollDistance);
			}
			else // otherwise nothing too special happens
			{
				transform.Translate(0, delta, 0, Space.World);
			}
		}
		else // only do scrolling when above 0 mark
		{
			scrollDistance += delta;
			SetDepth(scrollDistance);
		}
	}
	
	public void Init()
	{
		particles = GetComponentInChildren<ParticleSystem>();
		if(particles)
		{
			particles.enableEmission = false;
		}
		renderer.sharedMaterial.mainTextureScale = new Vector2(groundTilingX, groundTilingY);
		renderer.sharedMaterial.SetFloat("_Depth", 0);
		renderer.sharedMaterial.mainTextureOffset = Vector2.zero;
		scrollDistance = 0;
	}
	
	public void Deactivated()
	{
		Init();
		if(particles)
		{
			particles.enableEmission = false;
		}
	}
}
