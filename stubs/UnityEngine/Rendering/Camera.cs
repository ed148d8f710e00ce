// Stand-in for the Unity engine's Camera: an orthographic camera mapping screen pixels to world points and back.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Distance of the near plane, where screen rays start.
		const float NearClipPlane = 0.3f;

		public bool orthographic { get; set; }
		// Half the view height in world units.
		public float orthographicSize { get; set; }

		public Camera()
		{
			orthographic = true;
			orthographicSize = 5f;
		}

		public float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		// The enabled camera on an active object tagged "MainCamera", else the first enabled one; null when none.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize * 2f;
			float w = h * aspect;
			float lx = (position.x / Screen.width - 0.5f) * w;
			float ly = (position.y / Screen.height - 0.5f) * h;
			return transform.position + transform.rotation * new Vector3(lx, ly, position.z);
		}

		// z of the result is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographicSize * 2f;
			float w = h * aspect;
			return new Vector3((local.x / w + 0.5f) * Screen.width, (local.y / h + 0.5f) * Screen.height, local.z);
		}

		// From the screen point on the near plane along the camera's forward.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}
	}
}
