// Stand-in for NGUI 3.x UIFont: a font component; `replacement` points a reference font at the real one.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
}
