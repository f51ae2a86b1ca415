using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Small helpers: screenshots of cameras, PNG decoding and saving, random picks.
public static class Utilities {
	//renders the cameras and keeps the area given in screen pixels
	public static Texture2D TakeScreenshot(List<Camera> cameras, Rect area, TextureFormat format) {
		RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		for (int i = 0; i < cameras.Count; i++) {
			cameras[i].targetTexture = renderTexture;
			cameras[i].Render();
			cameras[i].targetTexture = null;
		}

		RenderTexture.active = renderTexture;
		Texture2D screenShot = new Texture2D((int)area.width, (int)area.height, format, false);
		screenShot.ReadPixels(area, 0, 0);
		screenShot.Apply();
		RenderTexture.active = null;
		Object.Destroy(renderTexture);

		return screenShot;
	}

	public static Texture2D TakeScreenshot(List<Camera> cameras, int width, int height) {
		return TakeScreenshot(cameras, new Rect(0, 0, width, height), TextureFormat.RGB24);
	}

	public static Texture2D DecodeTexture(int width, int height, string base64Png) {
		Texture2D texture = new Texture2D(width, height);
		texture.LoadImage(System.Convert.FromBase64String(base64Png));
		return texture;
	}

	//writes the texture as <folder>/<fileName>.png and gives back the file's path
	public static string SaveScreenShot(Texture2D screenShot, string fileName, string folder) {
		if (string.IsNullOrEmpty(folder)) {
			folder = Application.persistentDataPath;
		}
		Directory.CreateDirectory(folder);
		string filePath = Path.Combine(folder, fileName + ".png");
		File.WriteAllBytes(filePath, screenShot.EncodeToPNG());
		return filePath;
	}

	public static bool RandomBool() {
		return Random.Range(0, 2) == 0;
	}

	//shuffles the list in place
	public static void Randomize<T>(List<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}
}
