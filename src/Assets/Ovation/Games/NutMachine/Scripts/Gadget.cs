using UnityEngine;

namespace NutMachine
{
	// A tool in the toolbox (its prefab is named after the gadget; "<name> MachineGadget" is what it becomes in the machine).
	public class Gadget : MonoBehaviour
	{
		public GadgetConfiguration.GadgetType gadgetType;
		[SerializeField] private UISprite highlightSprite;

		public void Highlight()
		{
			if (highlightSprite != null)
				highlightSprite.enabled = true;
		}

		public void DeHighlight()
		{
			if (highlightSprite != null)
				highlightSprite.enabled = false;
		}
	}
}
