using System.Collections.Generic;
using UnityEngine;

// The sticker tray's grid: a row in reverse order of the children's names
// (the names start with the sticker's index, so the newest sticker comes first).
public class UIGridReverseSort : UIGrid
{
	protected override void Sort(List<Transform> list)
	{
		// Descending ordinal compare, character by character, so "9" comes before "10".
		list.Sort((a, b) => string.CompareOrdinal(b.name, a.name));
	}
}
