// Stand-in for UnityEngine.Font and FontStyle (Unity 4): a named font asset with a material; no glyphs are rendered.
namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public sealed class Font : Object
	{
		public Font() { }
	}
}
