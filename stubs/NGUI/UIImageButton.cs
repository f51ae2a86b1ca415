// Stand-in for NGUI 3.x UIImageButton: isEnabled follows its collider.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public bool isEnabled
	{
		get { Collider col = GetComponent<Collider>(); return col != null && col.enabled; }
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
		}
	}
}
