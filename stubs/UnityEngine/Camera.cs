// Stand-in for UnityEngine.Camera (Unity 4): orthographic screen/world mapping (screen = (W/2 + dx/size*H/2, H/2 + dy/size*H/2) from the camera position), camera lists, Render into a target texture as its clear colour.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		// NGUI's 2D camera setting (the cameras here are orthographic UI cameras): rays start 10 units behind the camera
		public float nearClipPlane { get; set; } = -10f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)(FullWidth * rect.width); } }
		public int pixelHeight { get { return (int)(FullHeight * rect.height); } }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * FullWidth, rect.y * FullHeight, pixelWidth, pixelHeight); }
			set { rect = new Rect(value.x / FullWidth, value.y / FullHeight, value.width / FullWidth, value.height / FullHeight); }
		}
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }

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
			float half = pixelHeight * 0.5f;
			Rect pr = pixelRect;
			return new Vector3(pr.x + pixelWidth * 0.5f + d.x / orthographicSize * half, pr.y + half + d.y / orthographicSize * half, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half = pixelHeight * 0.5f;
			Rect pr = pixelRect;
			float dx = (position.x - pr.x - pixelWidth * 0.5f) / half * orthographicSize;
			float dy = (position.y - pr.y - half) / half * orthographicSize;
			return FromCamera(new Vector3(dx, dy, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return new Vector3((position.x - pr.x) / pixelWidth, (position.y - pr.y) / pixelHeight, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = position;
			p.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
		}

		// Nothing is drawn: a target texture gets the clear colour (when the camera clears to a colour).
		public void Render()
		{
			if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
			{
				Color32 c = backgroundColor;
				Color32[] px = targetTexture.Pixels;
				for (int i = 0; i < px.Length; i++) px[i] = c;
			}
		}
	}
}
