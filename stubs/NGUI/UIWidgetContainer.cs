// Stand-in for NGUI 3.x UIWidgetContainer: the marker base of grids and buttons.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }
