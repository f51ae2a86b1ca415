// The "Sticker" scene.
using UnityEngine;

namespace Scenes
{
	public static class Sticker
	{
		public static void Register()
		{
		}
	}
}
