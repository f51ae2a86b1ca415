using UnityEngine;
using System.IO;

namespace Quadevex
{
	public enum PAGE
	{
		EULA,
		PRIVACY
	}

	// Keeps the legal pages (shipped as Resources/Legal/<PAGE>) as files the web view can open.
	public class UpdateManager
	{
		private const string FOLDER = "Legal";

		private static UpdateManager _instance;
		public static UpdateManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new UpdateManager();
				}
				return _instance;
			}
		}

		private bool _isStart;
		private bool _isCompleted;

		//the pages are checked once at start
		public bool IsStart
		{
			get { return _isStart; }
		}

		//the page last asked for is ready
		public bool IsCompleted
		{
			get { return _isCompleted; }
		}

		private UpdateManager()
		{
			UpdatePage(PAGE.EULA);
			UpdatePage(PAGE.PRIVACY);
			_isStart = true;
		}

		public void UpdatePage(PAGE page)
		{
			_isCompleted = false;

			TextAsset asset = Resources.Load(FOLDER + "/" + page.ToString()) as TextAsset;
			string path = GetPagePath(page);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, asset.text);

			_isCompleted = true;
		}

		public string GetPagePath(PAGE page)
		{
			return Path.Combine(Path.Combine(Application.persistentDataPath, FOLDER), page.ToString().ToLower() + ".html");
		}
	}
}
