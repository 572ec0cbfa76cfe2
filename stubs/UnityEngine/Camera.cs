// Stand-in for the Unity engine: Camera (screen, viewport and world conversions; draws nothing).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float Near = 0.3f;

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent(typeof(Camera)) as Camera;
			}
		}

		/// <summary>
		/// This is always the screen's width over height and can't be set, unlike Unity's
		/// Camera.aspect.
		/// </summary>
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// Half the visible height at distance z in front of the camera.
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, Near));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}
	}
}
