// Stand-in for NGUI 3.x UIGrid: Reposition lays the active children out in a row, cellWidth apart,
// in child order, sorted by name, or by a subclass's Sort (Sorting.Custom); at Start and whenever repositionNow is set; onReposition after each layout.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Custom }
	public delegate void OnReposition();

	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;
	public bool animateSmoothly = false;
	public OnReposition onReposition;

	bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	protected virtual void Sort(List<Transform> list) { }

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform c = transform.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Custom) Sort(list);
		for (int x = 0; x < list.Count; x++)
			list[x].localPosition = new Vector3(cellWidth * x, 0f, list[x].localPosition.z);
		if (onReposition != null) onReposition();
	}
}
