// Stand-in for NGUI 3.x UIDragDropContainer: a surface that takes in dropped UIDragDropItems (under reparentTarget if set).
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
