using System.Collections.Generic;
using UnityEngine;

// The sticker tray's grid: lays its children out in a row, in reverse order of their names
// (the names start with the sticker's index, so the newest sticker comes first).
public class UIGridReverseSort : MonoBehaviour
{
	public float cellWidth = 130f;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}

		children.Sort((a, b) => string.CompareOrdinal(b.name, a.name));

		for (int i = 0; i < children.Count; i++)
		{
			children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
		}
	}
}
