/*
 * Runs acorns through the machine's gadgets in slot order and tells the owning view how each run
 * ended. Each RunMachine call handles an acorn at its current Position: it checks for a fall, then
 * for the end of the line, and otherwise hands the acorn to that slot's gadget along with this
 * machine. When a gadget refuses, the acorn waits in waitingAcorns and Update retries it every
 * frame. Initialize must run first, because it sets the view that every finished run reports to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NutMachine
{
	// The machine: its slots are the children of the machine grid, named "0".."n" (the car last).
	// RunMachine hands an acorn on from gadget to gadget and reports how the run ended to the view.
	public class NutMachine : MonoBehaviour
	{
		/// <summary>
		/// When nothing is assigned here, Initialize falls back to a UIGrid on this same object.
		/// </summary>
		[SerializeField] private UIGrid machineGrid;

		private NutMachineView view;
		private bool runLock;
		/// <summary>
		/// Acorns that got their sprite from this machine; IsLocked counts them, and StopAllRuns
		/// and Clear remove them.
		/// </summary>
		private List<Acorn> acornsInMachine = new List<Acorn>();
		/// <summary>
		/// Acorns refused by a busy gadget; Update feeds them back into RunMachine each frame.
		/// </summary>
		private List<Acorn> waitingAcorns = new List<Acorn>();

		// The slots themselves are the machine grid's children (the view adds them); the run starts unlocked unless asked.
		public void Initialize(int numberOfSlots, NutMachineView owner, bool locked, bool isRD)
		{
			// The view must be set before any run finishes, since RunFinished is called on it.
			view = owner;
			runLock = locked;
			if (machineGrid == null)
				machineGrid = GetComponent<UIGrid>();
		}

		public void RunMachine(Acorn acorn)
		{
			if (acorn == null)
				return;

			// Taking the acorn out first means a retry from Update cannot queue it twice; it goes
			// back in only if it is refused again.
			waitingAcorns.Remove(acorn);

			// While locked, an arriving acorn is dropped with its sprite and no result is
			// reported.
			if (runLock) {
				RemoveAcorn(acorn);
				return;
			}

			// The sprite is made only on the acorn's first entry, so later steps reuse it and
			// acornsInMachine holds each acorn once.
			if (acorn.Sprite == null) {
				UISprite sprite = NGUITools.AddChild<UISprite>(gameObject);
				sprite.name = "acorn";
				sprite.spriteName = "acorn";
				acorn.Sprite = sprite;
				acornsInMachine.Add(acorn);
			}

			// The list is rebuilt on every step from the slot names, so a tool placed during a run
			// is picked up.
			List<MachineGadget> gadgets = ReturnGadgetsInOrder();

			// A height of -100 or below counts as a fall. Clamp keeps the index inside the list:
			// Position 7 with 5 gadgets blames gadget 4, and a negative Position blames gadget 0.
			if (acorn.Height <= -100f) {
				MachineGadget fellAt = gadgets[Mathf.Clamp(acorn.Position, 0, gadgets.Count - 1)];
				Dictionary<string, object> result = new Dictionary<string, object>();
				result["runResult"] = fellAt.gadgetType == GadgetConfiguration.GadgetType.NONE ? "FAILED_NEED_TOOL" : "FAILED_NEED_UP";
				result["wrongGadget"] = fellAt;
				RemoveAcorn(acorn);
				view.RunFinished(result);
				return;
			}

			// This check comes after the fall check, so an acorn that falls at the end still
			// fails. Example: with 5 gadgets, Position 5 means it passed them all.
			if (acorn.Position >= gadgets.Count) {
				RemoveAcorn(acorn);
				Dictionary<string, object> result = new Dictionary<string, object>();
				result["runResult"] = "SUCCESS";
				view.RunFinished(result);
				return;
			}

			MachineGadget gadget = gadgets[acorn.Position];
			// A false return means the gadget did not take the acorn. If the gadget is only
			// playing its preview, the preview is stopped and the acorn is offered once more.
			if (!gadget.RunAcorn(acorn, this)) {
				if (gadget.IsPreviewPlaying) {
					gadget.StopRun();
					if (gadget.RunAcorn(acorn, this))
						return;
				}
				// The gadget is still busy with the acorn before: wait for it.
				waitingAcorns.Add(acorn);
			}
		}

		private void Update()
		{
			if (waitingAcorns.Count == 0)
				return;
			// The copy is needed because RunMachine removes the acorn from waitingAcorns and may
			// add it back during the loop.
			foreach (Acorn acorn in waitingAcorns.ToArray())
				RunMachine(acorn);
		}

		private void RemoveAcorn(Acorn acorn)
		{
			acornsInMachine.Remove(acorn);
			waitingAcorns.Remove(acorn);
			if (acorn.Sprite != null) {
				Destroy(acorn.Sprite.gameObject);
				// With Sprite null, a later RunMachine for the same acorn builds a fresh sprite.
				acorn.Sprite = null;
			}
		}

		public void StopAllRuns()
		{
			// Acorns that arrive after this are discarded until ClearRunLock or Clear releases the
			// lock.
			runLock = true;
			foreach (MachineGadget gadget in ReturnGadgetsInOrder())
				gadget.StopRun();
			foreach (Acorn acorn in acornsInMachine.ToArray())
				RemoveAcorn(acorn);
		}

		public void ClearRunLock()
		{
			runLock = false;
		}

		public bool IsLocked()
		{
			// This reports acorns still on the machine, not the runLock flag.
			return acornsInMachine.Count > 0;
		}

		public List<MachineGadget> ReturnGadgetsInOrder()
		{
			List<Transform> slots = new List<Transform>();
			int index;
			foreach (Transform child in machineGrid.transform)
				if (int.TryParse(child.name, out index))
					slots.Add(child);
			// Only children whose names parse as integers count as slots. Sorting numerically puts
			// "10" after "9", where a string sort would put it before "2".
			slots.Sort((a, b) => int.Parse(a.name).CompareTo(int.Parse(b.name)));

			List<MachineGadget> gadgets = new List<MachineGadget>();
			foreach (Transform slot in slots) {
				// A slot with no MachineGadget is skipped, so list indices can differ from slot
				// names.
				MachineGadget gadget = slot.GetComponentInChildren<MachineGadget>();
				if (gadget != null)
					gadgets.Add(gadget);
			}
			return gadgets;
		}

		public List<GadgetConfiguration.GadgetType> ReturnGadgetTypesInOrder()
		{
			List<GadgetConfiguration.GadgetType> types = new List<GadgetConfiguration.GadgetType>();
			foreach (MachineGadget gadget in ReturnGadgetsInOrder())
				types.Add(gadget.gadgetType);
			return types;
		}

		public int EmptySlots()
		{
			int count = 0;
			foreach (GadgetConfiguration.GadgetType type in ReturnGadgetTypesInOrder())
				if (type == GadgetConfiguration.GadgetType.NONE)
					count++;
			return count;
		}

		public int HowManySlotsToFill()
		{
			return EmptySlots();
		}

		public bool IsFull()
		{
			return EmptySlots() == 0;
		}

		public void HighlightEmptySlots()
		{
			foreach (MachineGadget gadget in ReturnGadgetsInOrder())
				if (gadget.gadgetType == GadgetConfiguration.GadgetType.NONE)
					gadget.Highlight();
		}

		public void DeHighlightEmptySlots()
		{
			foreach (MachineGadget gadget in ReturnGadgetsInOrder())
				if (gadget.gadgetType == GadgetConfiguration.GadgetType.NONE)
					gadget.DeHighlight();
		}

		public void DeHighlightAll()
		{
			foreach (MachineGadget gadget in ReturnGadgetsInOrder())
				gadget.DeHighlight();
		}

		// Empties the machine: every slot (with the tool placed in it) goes.
		public void RevertToEmpty()
		{
			// DestroyChildren detaches the slots at once, so ReturnGadgetsInOrder finds none even
			// in this same frame.
			machineGrid.transform.DestroyChildren();
		}

		public void Clear()
		{
			foreach (Acorn acorn in acornsInMachine.ToArray())
				RemoveAcorn(acorn);
			waitingAcorns.Clear();
			// Unlike StopAllRuns, this also releases the lock.
			runLock = false;
		}
	}
}
