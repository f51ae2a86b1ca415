// Stand-in for Prime31's EtceteraAndroid (Android plugin): loads an image file as a texture and copies an image into the pictures folder.
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	public static Texture2D textureFromFileAtPath(string filePath)
	{
		if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
			Debug.Log("textureFromFileAtPath: no file at " + filePath);
			return null;
		}
		Texture2D texture = new Texture2D(1, 1);
		texture.LoadImage(File.ReadAllBytes(filePath));
		texture.name = Path.GetFileNameWithoutExtension(filePath);
		return texture;
	}

	/// <summary>
	/// Copies into Engine.DataPath/Pictures, numbering a title already taken, rather than adding
	/// the picture to the Android gallery.
	/// </summary>
	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		if (string.IsNullOrEmpty(pathToPhoto) || !File.Exists(pathToPhoto))
			return false;
		string folder = Path.Combine(Engine.DataPath, "Pictures");
		Directory.CreateDirectory(folder);
		string extension = Path.GetExtension(pathToPhoto);
		string target = Path.Combine(folder, title + extension);
		for (int n = 2; File.Exists(target); n++)
			target = Path.Combine(folder, title + " " + n + extension);
		File.Copy(pathToPhoto, target);
		Engine.Print("[saved] " + target);
		return true;
	}
}
