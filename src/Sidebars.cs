/*
 * Scrolls a side decoration by moving its transform up until local y reaches 0, then by shifting
 * its material's texture offset; a pool reset restores both. Move is static and uses the instance
 * stored in Awake.
 */
using UnityEngine;

public class Sidebars : MonoBehaviour
{
    private static Sidebars _singleton;
    public Material mat;
    private Vector3 startPosition;
    public float speed = -0.00315f;

    void Awake() {
        _singleton = this;
        startPosition = transform.localPosition;
        PoolManager.resetPools += new PoolManager.PoolEvent(Reset);
        mat.mainTextureScale = new Vector2(1f, 2f);
    }

    void OnDestroy() {
        // A new delegate removes the earlier one because delegates compare equal by target and
        // method.
        PoolManager.resetPools -= new PoolManager.PoolEvent(Reset);
    }

    void Reset() {
        transform.localPosition = startPosition;    
        mat.mainTextureOffset = Vector2.zero;
    }

    public static void Move(float distance) {        
        Vector2 dest = Vector2.zero;
        dest.y = distance;

		if (_singleton.transform.localPosition.y < 0)
		{
			_singleton.transform.Translate(dest);
		}
		else
		{
			// With speed -0.00315 and distance 100 the offset shifts by -0.315; from -0.9 that
			// gives -1.215, which the loop wraps to -0.215.
			float y = _singleton.mat.mainTextureOffset.y + (dest.y * _singleton.speed);
			
			while (y < -1)
			{
				++y;
			}
			
			dest.y = y;
			
			_singleton.mat.mainTextureOffset = dest;
		}
		
		if (_singleton.transform.localPosition.y > 0)
			_singleton.transform.localPosition = new Vector3(_singleton.transform.localPosition.x, 0, _singleton.transform.localPosition.z);
    }

}
