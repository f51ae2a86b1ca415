using UnityEngine;
using System.Collections.Generic;

namespace NutMachine
{
	// The toolbar's grid: its children are the tools not placed in the machine, in grid order.
	public class ToolboxGrid : UIGrid
	{
		/// <summary>
		/// Children without a Gadget component are skipped. The order is the transform's child
		/// order, which the grid uses for layout.
		/// </summary>
		public List<Gadget> ReturnGadgetsInOrder()
		{
			List<Gadget> gadgets = new List<Gadget>();
			foreach (Transform child in transform) {
				Gadget gadget = child.GetComponent<Gadget>();
				if (gadget != null)
					gadgets.Add(gadget);
			}
			return gadgets;
		}

		public List<GadgetConfiguration.GadgetType> ReturnGadgetTypesInOrder()
		{
			List<GadgetConfiguration.GadgetType> types = new List<GadgetConfiguration.GadgetType>();
			foreach (Gadget gadget in ReturnGadgetsInOrder())
				types.Add(gadget.gadgetType);
			return types;
		}

		public void HighlightAll()
		{
			foreach (Gadget gadget in ReturnGadgetsInOrder())
				gadget.Highlight();
		}

		public void DeHighlightAll()
		{
			foreach (Gadget gadget in ReturnGadgetsInOrder())
				gadget.DeHighlight();
		}

		// Takes every tool out of the toolbox.
		public void RevertToEmpty()
		{
			// This destroys every child, not just the gadgets, so any other child object under the
			// grid goes too.
			transform.DestroyChildren();
		}

		public void Clear()
		{
			RevertToEmpty();
		}
	}
}
