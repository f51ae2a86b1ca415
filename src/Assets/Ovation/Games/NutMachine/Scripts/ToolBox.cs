/*
 * Prepares a toolbox. Initialize settles the slot count and creates a fresh, empty item-box list
 * and a new GadgetOwner. The width and offset values are fixed numbers held in private fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NutMachine {
	public class ToolBox : MonoBehaviour {
		//-------------------------------------------------------------------------------
		//---------------------------------FIELDS----------------------------------------
		//-------------------------------------------------------------------------------
		/// private --------------------------------------------------------------------
		private GadgetOwner gadgetOwnerObject;
		private List<Transform> itemBoxArray;
		private int noOfSlots;

		private float TOOLBOX_GADGET_WIDTH = 70.0f;
		private float TOOLBOX_3_GADGET_WIDTH = 70.0f;

		private float TOOLS_3_X_OFFSET = 85.3f;
		private float TOOLS_X_OFFSET = 60.0f;
		private float TOOLS_Y_OFFSET = 42.0f;
		private float ITEMBOX_X_OFFSET = 61.0f;
		private float ITEMBOX_3_X_OFFSET = 85.8f;
		private float ITEMBOX_Y_OFFSET = 2.1f;

		/// <summary>
		/// Capacity 10 only reserves space; the list starts with Count 0.
		/// </summary>
		private List<bool> emptySlots = new List<bool>(10);

		/// public ---------------------------------------------------------------------
		public UIGrid toolboxGrid;

		//-------------------------------------------------------------------------------
		//---------------------------------METHODS---------------------------------------
		//-------------------------------------------------------------------------------
		/// public ---------------------------------------------------------------------
		public void Initialize (int numberOfSlots) {
			// Only 3 is kept as given. Any other count, including 0 or a negative, becomes 5; for
			// example, Initialize(4) gives 5 slots.
			if(numberOfSlots == 3) {
				noOfSlots = numberOfSlots;
			}
			else {
				noOfSlots = 5;
			}

			itemBoxArray = new List<Transform>();

			// Each call replaces the earlier GadgetOwner and item-box list, so calling Initialize
			// again resets both.
			gadgetOwnerObject = new GadgetOwner();
			gadgetOwnerObject.Initialize();
		}
	}
}
