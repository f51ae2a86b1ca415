using UnityEngine;

namespace NutMachine
{
	// A tool dragged from the toolbox: dropped on an empty slot of the machine it becomes that slot's gadget (its preview plays);
	// dropped on a fixed gadget Tico says the place is taken; dropped anywhere else it goes back to the toolbox.
	public class NutMachineDragDropItem : ToolDragDropItem
	{
		// The view hands a wrong tool back to the toolbox with this (surface null: back under mParent).
		public new void OnDragDropRelease(GameObject surface)
		{
			Release(surface);
		}
	}

	public class ToolDragDropItem : UIDragDropItem
	{
		protected override void OnDragDropStart()
		{
			// A drag starts only while the view allows it and the tool still sits under a
			// ToolboxGrid, so a tool placed in the machine cannot be dragged out by the player.
			if (!NutMachineView.IsToolDraggingAllowed() || NGUITools.FindInParents<ToolboxGrid>(transform.parent) == null)
				return;
			base.OnDragDropStart();
		}

		protected override void OnDragDropRelease(GameObject surface)
		{
			Release(surface);
		}

		protected void Release(GameObject surface)
		{
			Transform slot = surface != null ? surface.transform : null;
			// A drop surface counts as a machine slot only when its parent is a UIGrid that is not
			// the toolbox.
			UIGrid machineGrid = slot != null && slot.parent != null ? slot.parent.GetComponent<UIGrid>() : null;
			MachineGadget slotGadget = machineGrid != null && !(machineGrid is ToolboxGrid) ? slot.GetComponentInChildren<MachineGadget>() : null;

			// Only a slot whose gadget type is NONE (a free slot) takes the tool.
			if (slotGadget != null && slotGadget.gadgetType == GadgetConfiguration.GadgetType.NONE) {
				PlaceInSlot(slot, machineGrid);
				return;
			}

			PrefixedDragDropSurface prefixed = slot != null ? NGUITools.FindInParents<PrefixedDragDropSurface>(slot) : null;
			// A drop on a prefixed gadget makes Tico say the place is taken. The tool still goes
			// back to the toolbox below.
			if (prefixed != null)
				prefixed.nutMachineView.Gameplay("POSITION_NOT_EMPTY");

			base.OnDragDropRelease(null);

			// Back in the toolbox: the tool shows as a tool again.
			Transform skeleton = transform.Find("MachineSkeletonAnimation");
			if (skeleton != null) {
				// Unparented before Destroy, which takes effect only at the end of the frame.
				// Otherwise the sprite loop below would also re-enable the machine copy's sprites.
				skeleton.parent = null;
				Destroy(skeleton.gameObject);
			}
			foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
				sprite.enabled = true;
			Gadget gadget = GetComponent<Gadget>();
			if (gadget != null)
				gadget.DeHighlight();
		}

		private void PlaceInSlot(Transform slot, UIGrid machineGrid)
		{
			// The drag ends as any drag does (back under the toolbox), then the tool moves into the slot.
			base.OnDragDropRelease(null);
			// Read while mParent still names the toolbox, because mParent is changed to the slot
			// below.
			UIGrid toolbox = NGUITools.FindInParents<UIGrid>(mParent);

			// The empty slot's own parts go; the slot keeps its name (its place in the machine).
			slot.DestroyChildren();

			transform.parent = slot;
			transform.localPosition = Vector3.zero;
			// mParent now names the slot. The view reads this slot name when it sends a wrong tool
			// back, to rebuild a free slot under the same name.
			mParent = slot;

			// The prefab is found from the tool's own name without "(Clone)": a tool named
			// "fan(Clone)" loads "Minigames/NutMachine/Gadgets/fan MachineGadget".
			GameObject skeletonGO = NGUITools.AddChild(gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + name.Replace("(Clone)", string.Empty) + " MachineGadget") as GameObject);
			skeletonGO.name = "MachineSkeletonAnimation";
			// The added copy takes no touches or drops of its own.
			if (skeletonGO.collider != null)
				skeletonGO.collider.enabled = false;
			foreach (UIEventTrigger trigger in skeletonGO.GetComponentsInChildren<UIEventTrigger>())
				trigger.enabled = false;

			MachineGadget machineGadget = null;
			SkeletonAnimation[] gadgetAnimations = skeletonGO.GetComponentsInChildren<SkeletonAnimation>();
			for (int i = 0; i < gadgetAnimations.Length; i++) {
				SkeletonAnimation gadgetAnimation = gadgetAnimations[i];
				// The MachineGadget comes from the first SkeletonAnimation only, so the prefab's
				// first skeleton must carry it. Its skeletonName is then used for every skeleton.
				if (machineGadget == null) {
					machineGadget = gadgetAnimation.GetComponent<MachineGadget>();
					machineGadget.Init(machineGrid);
				}
				gadgetAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/" + machineGadget.skeletonName + (NutMachineView.IsRD ? "_RD" : "_HD")) as SkeletonDataAsset;
				gadgetAnimation.Initialize();

				DepthAdjustment depthAdjustment = gadgetAnimation.GetComponent<DepthAdjustment>();
				depthAdjustment.Initialize();
				// Each skeleton gets its own render queue, 15 apart: 3005 for the first and 3020
				// for the second, which keeps their draw order fixed.
				depthAdjustment.SetDefaultQueue(3005 + i * 15);
			}
			machineGadget.Idle();

			// The tool's own icon hides: the gadget shows in the machine.
			foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
				sprite.enabled = false;

			// The offset is applied before the preview starts, so the preview plays in place.
			machineGadget.ApplyOffset();
			machineGadget.RunTest();

			// The toolbox closes the gap the tool left.
			if (toolbox != null)
				toolbox.repositionNow = true;
		}
	}
}
