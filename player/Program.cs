// The start: does the Unity player's part. Registers the scene and prefab builders (player/Scenes/*.cs), loads "Main", runs frames at a fixed step of game time and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = null;
		int seed = 1;
		// Only flag-and-value pairs are read: the loop stops while a value is still left, so a
		// trailing flag with no value is ignored and any other argument is skipped. For example,
		// with args "--seed 7", i=0 matches, ++i moves to 1, the loop's i++ reaches 2, and the
		// loop ends.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
		}
		// The data path is made absolute only when given; otherwise Engine keeps its own value.
		if (data != null) Engine.DataPath = System.IO.Path.GetFullPath(data);
		// Seeding always happens, with 1 when no --seed is passed.
		Engine.Seed(seed);
		Engine.FrameEnded = Show.WatchPopups;

		// Every type in the "Scenes" namespace with a public static parameterless Register is
		// invoked. The order follows GetTypes. This must run before LoadScene, because the "Main"
		// builder is registered here.
		foreach (Type t in typeof(Program).Assembly.GetTypes())
		{
			if (t.Namespace != "Scenes") continue;
			MethodInfo register = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
			if (register != null) register.Invoke(null, null);
		}

		Engine.LoadScene("Main");
		// One frame is stepped so the loaded scene has run before the first command is read.
		Engine.Step();

		string line;
		// Reading ends on an engine quit request, at end of input, or when Run returns false for
		// "quit".
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are comments in the command script.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// A command that throws is reported, and the next line is still read.
			try
			{
				if (!Run(line)) break;
			}
			catch (Exception e)
			{
				Engine.Print("[player] " + line + ": " + e.GetType().Name + ": " + e.Message);
			}
		}
		return 0;
	}

	static bool Run(string line)
	{
		// Only the first space splits the line, so "drag Bug1 Bug2" gives cmd "drag" and rest
		// "Bug1 Bug2".
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (cmd)
		{
			case "quit":
				return false;
			case "wait":
				Engine.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				Show.Print();
				break;
			case "load":
				Application.LoadLevel(rest);
				Engine.RunFor(0.2f);
				break;
			case "type":
				Engine.KeyboardText(rest);
				Engine.RunFor(0.2f);
				break;
			case "key":
				// Escape is the only key this accepts.
				if (rest != "escape") { Engine.Print("[player] unknown key: " + rest); break; }
				Engine.KeyDown(KeyCode.Escape);
				Engine.RunFor(0.2f);
				break;
			case "click":
				Click(rest);
				break;
			case "drag":
				Drag(rest);
				break;
			case "pinch":
				Pinch(rest);
				break;
			default:
				Engine.Print("[player] unknown command: " + line);
				break;
		}
		return true;
	}

	static void Click(string path)
	{
		GameObject target = Pointer.Find(path);
		if (target == null) { Engine.Print("[player] not found: " + path); return; }
		// The pointer is placed on the object's screen point and the object is set as the target.
		// It is pressed for one frame, released on the next, then 0.2 s of game time runs.
		Engine.PointerPosition = Pointer.ScreenPosition(target);
		Engine.PointerTarget = target;
		Engine.PointerDown = true;
		Engine.Step();
		Engine.PointerDown = false;
		Engine.Step();
		Engine.PointerTarget = null;
		Engine.RunFor(0.2f);
	}

	// pinch PATH FACTOR: two fingers placed around the object spread apart (FACTOR > 1) or close (FACTOR < 1) over 10 frames, then lift
	static void Pinch(string args)
	{
		// The last space divides path from factor, so paths may hold spaces: "UI Root/Play Button
		// 2" gives factor 2.
		int space = args.LastIndexOf(' ');
		float factor;
		GameObject target = space < 0 ? null : Pointer.Find(args.Substring(0, space));
		if (target == null || !float.TryParse(args.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out factor)) { Engine.Print("[player] not found: " + args); return; }
		// The fingers start 100 px apart horizontally. With factor 2, spread goes from 50 at i=0
		// to 100 at i=10, ending 200 px apart over 11 frames with both fingers down.
		Vector2 centre = Pointer.ScreenPosition(target), half = new Vector2(50f, 0f);
		Engine.PointerTarget = target;
		const int moves = 10;
		for (int i = 0; i <= moves; i++)
		{
			Vector2 spread = half * Mathf.Lerp(1f, factor, (float)i / moves);
			Engine.PointerPosition = centre - spread;
			Engine.Pointer2Position = centre + spread;
			Engine.PointerDown = Engine.Pointer2Down = true;
			Engine.Step();
		}
		Engine.PointerDown = Engine.Pointer2Down = false;
		Engine.Step();
		Engine.PointerTarget = null;
		Engine.RunFor(0.2f);
		Engine.Print("[player] pinch " + Pointer.PathOf(target) + ": scale " + target.transform.localScale.x.ToString("0.###", CultureInfo.InvariantCulture));
	}

	// drag PATH X Y  or  drag PATH PATH2
	static void Drag(string args)
	{
		string[] parts = args.Split(' ');
		GameObject from = null, to = null;
		Vector2 end;
		float x, y;
		// If the last two tokens parse as numbers, they are the end point in screen coordinates
		// and the tokens before them are the path. In this form `to` stays null.
		if (parts.Length >= 3 && float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			from = Pointer.Find(string.Join(" ", parts, 0, parts.Length - 2));
			end = new Vector2(x, y);
		}
		else
		{
			// the two paths are split at the space that makes both of them found
			for (int i = 1; i < parts.Length && to == null; i++)
			{
				from = Pointer.Find(string.Join(" ", parts, 0, i));
				to = from == null ? null : Pointer.Find(string.Join(" ", parts, i, parts.Length - i));
			}
			if (to == null) { Engine.Print("[player] not found: " + args); return; }
			end = Pointer.ScreenPosition(to);
		}
		if (from == null) { Engine.Print("[player] not found: " + args); return; }

		Vector2 start = Pointer.ScreenPosition(from);
		Engine.PointerPosition = start;
		Engine.PointerTarget = from;
		Engine.PointerDown = true;
		Engine.Step();
		const int moves = 10;
		for (int i = 1; i <= moves; i++)
		{
			// The target stays null while moving and is set to `to` only on the last move.
			Engine.PointerTarget = i == moves ? to : null;
			Engine.PointerPosition = Vector2.Lerp(start, end, (float)i / moves);
			Engine.Step();
		}
		Engine.PointerDown = false;
		Engine.Step();
		Engine.PointerTarget = null;
		Engine.RunFor(0.2f);
	}
}

static class Pointer
{
	// an active object by its hierarchy path Root/Child/Grandchild; else the first whose path ends with it
	public static GameObject Find(string path)
	{
		// "/UI Root/Camera/ " becomes "UI Root/Camera".
		path = path.Trim().Trim('/');
		// PATH#N: the N-th of the objects that share the path
		int hash = path.LastIndexOf('#'), nth = 0;
		// The '#' must not be first, and the suffix must parse. Otherwise the '#' stays part of
		// the path and normal matching is used; N of 0 or less also falls back to normal matching.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
		else nth = 0;
		GameObject tail = null;
		foreach (GameObject g in Engine.SceneObjects())
		{
			if (!g.activeInHierarchy) continue;
			string p = PathOf(g);
			if (nth > 0)
			{
				// Exact and suffix matches are counted together in SceneObjects order, so "Bug#2"
				// returns the second.
				if ((p == path || p.EndsWith("/" + path)) && --nth == 0) return g;
				continue;
			}
			// An exact path returns at once; otherwise the first suffix match is kept. The "/"
			// keeps "Button" from matching "PlayButton".
			if (p == path) return g;
			if (tail == null && p.EndsWith("/" + path)) tail = g;
		}
		return tail;
	}

	public static string PathOf(GameObject g)
	{
		string p = g.name;
		// Parents are prepended, so the path reads root first.
		for (Transform t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	// the screen point of the object, seen through the camera that renders its layer (a camera under the same root first)
	public static Vector2 ScreenPosition(GameObject g)
	{
		Camera cam = null;
		foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
		{
			// A camera counts only if its culling mask includes the object's layer.
			if ((c.cullingMask & (1 << g.layer)) == 0) continue;
			if (c.transform.root == g.transform.root) { cam = c; break; }
			if (cam == null) cam = c;
		}
		// Camera.main is the fallback, then the screen centre if there is no camera; the depth of
		// the world-to-screen point is dropped.
		if (cam == null) cam = Camera.main;
		if (cam == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector3 s = cam.WorldToScreenPoint(g.transform.position);
		return new Vector2(s.x, s.y);
	}
}
