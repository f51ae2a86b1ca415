using UnityEngine;

namespace NutMachine
{
	// The nut that runs through the machine: which slot it is at, how high it arrives there, and its sprite.
	public class Acorn
	{
		public int Position;
		public float Height;
		public UIWidget Sprite;

		public Acorn(int position, float height)
		{
			Position = position;
			Height = height;
		}
	}
}
