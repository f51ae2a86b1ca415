// Stand-in for Amazon GameCircle's GameCircleManager (the plugin's receiver of native callbacks): nothing ever calls back here.
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
}
