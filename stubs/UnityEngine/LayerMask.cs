// Stand-in for UnityEngine.LayerMask (Unity 4): layer names of the game's project settings as a fixed table.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Spine" };

		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++) if (names[i] == layerName && layerName != "") return i;
			return -1;
		}
	}
}
