/*
 * Holds only a public NutMachineView reference, which Unity serializes so it can be set in the
 * editor. There is no behaviour of its own.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Layers;
using TouchScript.Hit;

namespace NutMachine
{
	public class PrefixedDragDropSurface : MonoBehaviour {
		//-------------------------------------------------------------------------------
		//---------------------------------FIELDS----------------------------------------
		//-------------------------------------------------------------------------------
		/// public ---------------------------------------------------------------------
		public NutMachineView nutMachineView;
	}
}
