// The "Nut Machine Mini Game" scene (NutMachineView with its forest, trees, toolbar, machine, Tico and his car; no NutMachineManager,
// which would award the stars a second time) and its prefabs: the reference atlas, the 15 tools of the toolbox, what each becomes in
// the machine ("<tool> MachineGadget"), the empty slot ("FREE MachineGadget") and the car at the end ("CAR MachineGadget").
// The tree's tap goes to TreePressed, the car's to TicoCarPressed.
using System;
using UnityEngine;
using NutMachine;

namespace Scenes
{
	public static class NutMachine
	{
		const string Gadgets = "Minigames/NutMachine/Gadgets/";

		// tool name, its kind (in and out height), the machine gadget class it becomes, whether that has an overlay skeleton
		static readonly object[][] Tools = {
			new object[] { "pneumatichand", GadgetConfiguration.GadgetType.HH, typeof(PneumaticHandMachineGadget), false },
			new object[] { "cart", GadgetConfiguration.GadgetType.HH, typeof(CartMachineGadget), true },
			new object[] { "corkscrew", GadgetConfiguration.GadgetType.HH, typeof(CorkscrewMachineGadget), false },
			new object[] { "elevatedbelt", GadgetConfiguration.GadgetType.HH, typeof(ElevatedConveyorMachineGadget), false },
			new object[] { "slide", GadgetConfiguration.GadgetType.HL, typeof(SlideMachineGadget), true },
			new object[] { "hamstertube", GadgetConfiguration.GadgetType.HL, typeof(HamsterTubeMachineGadget), true },
			new object[] { "ramp", GadgetConfiguration.GadgetType.HL, typeof(RampMachineGadget), false },
			new object[] { "springboard", GadgetConfiguration.GadgetType.LH, typeof(PlatformMachineGadget), false },
			new object[] { "escalator", GadgetConfiguration.GadgetType.LH, typeof(EscalatorMachineGadget), false },
			new object[] { "fan", GadgetConfiguration.GadgetType.LH, typeof(FanMachineGadget), false },
			new object[] { "platform", GadgetConfiguration.GadgetType.LH, typeof(PlatformMachineGadget), false },
			new object[] { "waterspout", GadgetConfiguration.GadgetType.LH, typeof(EscalatorMachineGadget), false },
			new object[] { "groundconveyor", GadgetConfiguration.GadgetType.LL, typeof(GroundConveyorMachineGadget), false },
			new object[] { "spoonboard", GadgetConfiguration.GadgetType.LL, typeof(SpoonboardMachineGadget), false },
			new object[] { "wheel", GadgetConfiguration.GadgetType.LL, typeof(GroundConveyorMachineGadget), false },
		};

		public static void Register()
		{
			Engine.RegisterScene("Nut Machine Mini Game", BuildScene);
			Engine.RegisterPrefab("Minigames/NutMachine/Atlases/HD/NutMachine_HD", () => { GameObject a = Build.Obj("NutMachine_HD"); Build.Add<UIAtlas>(a); return a; });
			foreach (object[] tool in Tools)
			{
				object[] t = tool;
				Engine.RegisterPrefab(Gadgets + t[0], () => BuildTool((string)t[0], (GadgetConfiguration.GadgetType)t[1]));
				Engine.RegisterPrefab(Gadgets + t[0] + " MachineGadget", () => BuildMachineGadget((string)t[0], (GadgetConfiguration.GadgetType)t[1], (Type)t[2], (bool)t[3]));
			}
			Engine.RegisterPrefab(Gadgets + "FREE MachineGadget", () => BuildMachineGadget("FREE", GadgetConfiguration.GadgetType.NONE, typeof(MachineGadget), false));
			Engine.RegisterPrefab(Gadgets + "CAR MachineGadget", () => BuildMachineGadget("CAR", GadgetConfiguration.GadgetType.HH, typeof(CarMachineGadget), false));
		}

		static void BuildScene()
		{
			GameObject root = Build.UIRoot();
			root.layer = LayerMask.NameToLayer("UI");
			GameObject viewObj = Build.Obj(root, "NutMachineView", 0, 0);
			NutMachineView view = Build.Add<NutMachineView>(viewObj);
			Build.Set(view, "uiRoot", root.GetComponent<UIRoot>());

			UITexture background = Build.Texture(viewObj, "Background", 0, 0);
			background.width = 1280;
			background.height = 800;
			Build.Set(view, "background", background.transform);

			Build.Set(view, "gadgetPlayArea", Build.Sprite(viewObj, "GadgetPlayArea", "gadget_play_area", 0, 0));

			// the toolbar: its panel moves and fades as one; the toolbox grid holds the tools
			GameObject toolbarPanel = Build.Obj(viewObj, "Toolbar", 0, -300);
			Build.Add<UIPanel>(toolbarPanel);
			Build.Set(view, "toolbar", Build.Sprite(toolbarPanel, "ToolbarSprite", "toolbar", 0, 0));
			ToolboxGrid toolbox = Build.Add<ToolboxGrid>(Build.Obj(toolbarPanel, "Toolbox Grid", -300, 0));
			toolbox.cellWidth = 150f;
			Build.Set(view, "toolboxGrid", toolbox);

			// the trees; a tap on the main tree drops a nut
			UIWidget mainTree = Build.Add<UIWidget>(Build.Obj(viewObj, "MainTree", 0, 0));
			mainTree.width = 300;
			mainTree.height = 300;
			Build.Box(mainTree.gameObject, 300, 300);
			EventDelegate.Add(Build.Add<UIEventTrigger>(mainTree.gameObject).onClick, view.TreePressed);
			Build.Set(view, "mainTree", mainTree.transform);
			Build.Set(view, "mainTreeWidget", mainTree);
			Transform[] nuts = new Transform[13];
			for (int i = 0; i < nuts.Length; i++)
				nuts[i] = Build.Sprite(mainTree.gameObject, "Nut" + (i + 1), "tree_nut", 0, 0).transform;
			Build.Set(view, "treeNuts", nuts);
			UIWidget tree1 = Build.Add<UIWidget>(Build.Obj(viewObj, "Tree1", 0, 0));
			UIWidget tree2 = Build.Add<UIWidget>(Build.Obj(viewObj, "Tree2", 0, 0));
			Build.Set(view, "tree1", tree1.transform);
			Build.Set(view, "tree1Widget", tree1);
			Build.Set(view, "tree2", tree2.transform);
			Build.Set(view, "tree2Widget", tree2);

			Build.Set(view, "acornFunnel", Build.Obj(viewObj, "AcornFunnel", 0, 0).transform);
			Build.Set(view, "carFunnel", Build.Sprite(viewObj, "CarFunnel", "car_funnel", 0, 0));

			// the machine: its slots are the children of the machine grid, sorted by name "0".."n"
			GameObject machine = Build.Obj(viewObj, "Machine", -300, 100);
			Build.Set(view, "machineSpineContainer", Build.Add<SpineDepthContainer>(machine));
			UIGrid machineGrid = Build.Add<UIGrid>(Build.Obj(machine, "Machine Grid", 0, 0));
			machineGrid.cellWidth = 150f;
			machineGrid.sorting = UIGrid.Sorting.Alphabetic;
			Build.Set(view, "machineGrid", machineGrid);
			global::NutMachine.NutMachine nutMachine = Build.Add<global::NutMachine.NutMachine>(machine);
			Build.Set(nutMachine, "machineGrid", machineGrid);
			Build.Set(view, "nutMachine", nutMachine);

			// Tico and his car (the car's tap starts a payoff)
			GameObject ticoObj = Build.Obj(viewObj, "Tico", 0, 0);
			Tico tico = Build.Add<Tico>(ticoObj);
			Spine(tico, ticoObj, 120, 200);
			Build.Set(view, "tico", tico);
			GameObject carObj = Build.Obj(viewObj, "TicoCar", 0, 0);
			TicoCar car = Build.Add<TicoCar>(carObj);
			Spine(car, carObj, 300, 200);
			EventDelegate.Add(Build.Add<UIEventTrigger>(carObj).onClick, view.TicoCarPressed);
			Build.Set(view, "ticoCar", car);

			UISprite hand = Build.Sprite(viewObj, "hand", "hand", 0, 0);
			hand.depth = 90;
			hand.gameObject.SetActive(false);
			Build.Set(view, "theHandThatIs", hand.transform);

			Build.Set(view, "referenceAtlas", Build.Add<UIAtlas>(Build.Obj(viewObj, "NutMachine_Reference", 0, 0)));

			UITexture whiteout = Build.Texture(viewObj, "Whiteout", 0, 0);
			whiteout.depth = 100;
			Build.Set(view, "whiteoutTexture", whiteout);

			FrameOnLoad.Add(GAME_SCENE.NUT_MACHINE, "Nut Machine Mini Game");
		}

		// a Spine character on the object: skeleton, its depth adjustment, the collider that gives its size
		static void Spine(Component owner, GameObject obj, float w, float h)
		{
			Build.Set(owner, "skeletonAnimation", Build.Add<SkeletonAnimation>(obj));
			Build.Add<MeshRenderer>(obj);
			Build.Set(owner, "skeletonAnimationDepthAdjustment", Build.Add<DepthAdjustment>(obj));
			Build.Set(owner, "boxCollider", Build.Box(obj, w, h));
		}

		// a tool in the toolbox: its icon, a highlight, a collider to drag it by
		static GameObject BuildTool(string name, GadgetConfiguration.GadgetType type)
		{
			GameObject tool = Build.Obj(name);
			UISprite icon = Build.Add<UISprite>(tool);
			icon.spriteName = name + "_icon";
			Build.Box(tool, 140, 140);
			Gadget gadget = Build.Add<Gadget>(tool);
			gadget.gadgetType = type;
			UISprite highlight = Build.Sprite(tool, "Highlight", "tool_highlight", 0, 0);
			highlight.enabled = false;
			Build.Set(gadget, "highlightSprite", highlight);
			Build.Add<NutMachineDragDropItem>(tool);
			return tool;
		}

		// a slot of the machine: the root (renamed to its place; collider for taps and drops) and the gadget's skeleton below it
		static GameObject BuildMachineGadget(string name, GadgetConfiguration.GadgetType type, Type gadgetClass, bool overlay)
		{
			GameObject slot = Build.Obj(name + " MachineGadget");
			Build.Box(slot, 150, 150);
			Build.Add<UIEventTrigger>(slot);
			UISprite highlight = Build.Sprite(slot, "Highlight", "slot_highlight", 0, 0);
			highlight.enabled = false;

			bool hasSkeleton = name != "FREE" && name != "CAR";
			GameObject skeletonObj = Build.Obj(name == "FREE" ? "Empty" : name == "CAR" ? "Car" : name, slot.transform);
			SkeletonAnimation skeleton = null, overlaySkeleton = null;
			if (hasSkeleton)
			{
				skeleton = Build.Add<SkeletonAnimation>(skeletonObj);
				Build.Add<MeshRenderer>(skeletonObj);
				Build.Add<DepthAdjustment>(skeletonObj);
			}
			MachineGadget gadget = (MachineGadget)skeletonObj.AddComponent(gadgetClass);
			if (overlay)
			{
				GameObject overlayObj = Build.Obj("Overlay", slot.transform);
				overlaySkeleton = Build.Add<SkeletonAnimation>(overlayObj);
				Build.Add<MeshRenderer>(overlayObj);
				Build.Add<DepthAdjustment>(overlayObj);
			}
			gadget.gadgetType = type;
			gadget.skeletonName = name + " SkeletonData";
			Build.Set(gadget, "skeletonAnimation", skeleton);
			Build.Set(gadget, "overlaySkeletonAnimation", overlaySkeleton);
			Build.Set(gadget, "highlightSprite", highlight);
			gadget.sfxAudioFile = "TM-" + name + "_SFX_01";

			// the acorn's paths through it: a gadget taking a high nut drops a low one (high-input kinds: HH, HL; the car too)
			bool highInput = type == GadgetConfiguration.GadgetType.HH || type == GadgetConfiguration.GadgetType.HL;
			gadget.testPlist = hasSkeleton ? "gadget_test" : string.Empty;
			gadget.dropPlist = "acornpath_pass_drop";
			gadget.highPlist = "acornpath_pass_high";
			gadget.lowPlist = highInput ? "acornpath_fail_low" : "acornpath_pass_low";
			gadget.resetPlist = "gadget_reset";
			return slot;
		}
	}
}
