// Stand-in for UnityEngine.Camera (Unity 4): orthographic screen/world mapping (screen = (W/2 + dx/size*H/2, H/2 + dy/size*H/2) from the camera position), camera lists, Render into a target texture as its clear colour.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		// NGUI's 2D camera setting (the cameras here are orthographic UI cameras): rays start 10 units behind the camera
		public float nearClipPlane { get; set; } = -10f;
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { return new Rect(rect.x * FullWidth, rect.y * FullHeight, (int)(FullWidth * rect.width), (int)(FullHeight * rect.height)); }
			set { rect = new Rect(value.x / FullWidth, value.y / FullHeight, value.width / FullWidth, value.height / FullHeight); }
		}
		public float aspect { get { Rect pr = pixelRect; return pr.height == 0f ? 1f : pr.width / pr.height; } set { } }

		float FullWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float FullHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// The camera in the scene tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in allCameras)
				{
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> r = new List<Camera>();
				foreach (Object o in Engine.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled) r.Add(c);
				}
				return r.ToArray();
			}
		}

		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = ToCamera(position);
			Rect pr = pixelRect;
			float half = pr.height * 0.5f;
			return new Vector3(pr.x + pr.width * 0.5f + d.x / orthographicSize * half, pr.y + half + d.y / orthographicSize * half, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			float half = pr.height * 0.5f;
			float dx = (position.x - pr.x - pr.width * 0.5f) / half * orthographicSize;
			float dy = (position.y - pr.y - half) / half * orthographicSize;
			return FromCamera(new Vector3(dx, dy, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			Rect pr = pixelRect;
			return new Vector3((p.x - pr.x) / pr.width, (p.y - pr.y) / pr.height, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = position;
			p.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
		}

		// Nothing is drawn: a target texture gets Unity's default clear colour.
		public void Render()
		{
			if (targetTexture != null)
			{
				Color32 c = new Color(0.192f, 0.302f, 0.475f, 0.02f);
				Color32[] px = targetTexture.Pixels;
				for (int i = 0; i < px.Length; i++) px[i] = c;
			}
		}
	}
}
