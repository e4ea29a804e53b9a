// The host: boots the build list, scenes and prefabs as Unity would, and turns one input command
// (a click, typed text, a key, a touch, a wait or a look at the screen) into engine input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Host
{
	public static bool quit;

	public const string Usage = "commands: wait N | click PATH | drag PATH X1 Y1 X2 Y2 | type PATH TEXT | key NAME | down ID X Y | move ID X Y | up ID | show | quit";

	public static void Boot(string persistentPath)
	{
		Engine.Reset();
		quit = false;
		Engine.persistentDataPath = persistentPath;
		// The installer's part: a data folder without item placements (none, or empty) gets the shipped ones.
		var assets = new System.IO.FileInfo(persistentPath + "/assets.bin");
		if (!assets.Exists || assets.Length == 0) System.IO.File.Copy(AppContext.BaseDirectory + "assets.bin", assets.FullName, true);
		Engine.SetBuildList("MainMenu", "Arena1", "Arena2", "Tutorial", "FinalScore", "Animatics");
		MenuScenes.Register();
		ArenaScenes.Register();
		Prefabs.Register();
		SceneManager.LoadScene(0);
		Engine.Step();
	}

	// Runs one command line and returns what it has to say (empty when nothing).
	public static string Run(string commandLine)
	{
		string[] a = commandLine.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return string.Empty;
		try
		{
			switch (a[0])
			{
				case "wait": Engine.Step(int.Parse(a[1])); return string.Empty;
				case "click": return Click(a[1]);
				case "drag": return Drag(a[1], Point(a[2], a[3]), Point(a[4], a[5]));
				case "type":
					string[] t = commandLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
					return Type(t[1], t.Length > 2 ? t[2].Trim() : string.Empty);
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); return string.Empty;
				case "down": Engine.TouchDown(int.Parse(a[1]), Point(a[2], a[3])); return string.Empty;
				case "move": Engine.TouchMove(int.Parse(a[1]), Point(a[2], a[3])); return string.Empty;
				case "up": Engine.TouchUp(int.Parse(a[1])); return string.Empty;
				case "show": return Show();
				case "quit": quit = true; return string.Empty;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			return "bad command '" + commandLine.Trim() + "': " + Usage;
		}
		return "unknown command '" + a[0] + "': " + Usage;
	}

	static Vector2 Point(string x, string y)
	{
		return new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
	}

	// A hierarchy path whose first name is an active object, a root or not ("Login/LoginPanel/LoginButton").
	static GameObject Find(string path)
	{
		string[] p = path.Split(new[] { '/' }, 2);
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			Transform found = t.name != p[0] ? null : p.Length == 1 ? t : t.Find(p[1]);
			if (found != null) return found.gameObject;
		}
		return null;
	}

	// A tap as the event system delivers it: pointer down, up, then click on the object, if shown.
	static string Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no object " + path;
		if (!go.activeInHierarchy || !Shown(go.transform)) return "not shown: " + path;
		Selectable s = go.GetComponent<Selectable>();
		if (s != null && !(s.IsActive() && s.IsInteractable())) return "not interactable: " + path;
		var down = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(go, down, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(go, down, ExecuteEvents.pointerUpHandler);
		return ExecuteEvents.Execute(go, down, ExecuteEvents.pointerClickHandler) ? string.Empty : "nothing to click at " + path;
	}

	// A finger dragged across the object at path, from one screen point to another over ten frames.
	static string Drag(string path, Vector2 from, Vector2 to)
	{
		GameObject go = Find(path);
		if (go == null || !go.activeInHierarchy) return "not shown: " + path;
		var e = new PointerEventData(EventSystem.current) { position = from };
		ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
		for (int i = 1; i <= 10; i++)
		{
			e.position = Vector2.Lerp(from, to, i / 10f);
			ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
			Engine.Step();
		}
		ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
		ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
		return string.Empty;
	}

	// Focus the field, type the text (onValueChanged), end the edit (onEndEdit); on a Dropdown,
	// pick the option with that text.
	static string Type(string path, string text)
	{
		GameObject go = Find(path);
		Selectable s = go == null ? null : go.GetComponent<Selectable>();
		InputField f = s as InputField;
		Dropdown d = s as Dropdown;
		if (f == null && d == null) return "no input field " + path;
		if (!s.IsActive() || !s.IsInteractable()) return "not interactable: " + path;
		int i = d == null ? 0 : d.options.FindIndex(o => o.text == text);
		if (i < 0) return "no option " + text;
		try   // as the event system does, a handler's exception is logged
		{
			if (d != null) d.value = i;
			else { f.ActivateInputField(); f.text = text; f.DeactivateInputField(); }
		}
		catch (Exception e) { Debug.LogException(e); }
		return string.Empty;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// Shown when under at least one canvas and every canvas above it is enabled.
	static bool Shown(Component c)
	{
		bool canvas = false;
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			Canvas cv = t.GetComponent<Canvas>();
			if (cv != null) { if (!cv.enabled) return false; canvas = true; }
		}
		return canvas;
	}

	// What the screen shows: the scene; texts, image fills and usable widgets of enabled canvases; the players.
	static string Show()
	{
		var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && Shown(t) && !string.IsNullOrEmpty(t.text)) sb.Append("\n  " + PathOf(t.transform) + ": " + t.text);
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
			if (i.enabled && i.type == Image.Type.Filled && Shown(i)) sb.Append("\n  " + PathOf(i.transform) + " fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		foreach (Selectable c in UnityEngine.Object.FindObjectsOfType<Selectable>())
			if (c.IsActive() && c.IsInteractable() && Shown(c))
				sb.Append("\n  " + PathOf(c.transform) + (c is Toggle t ? (t.isOn ? " [on]" : " [off]") : c is InputField f ? " [" + f.text + "]" : c is Button ? " [button]" : ""));
		foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
		{
			Vector3 v = p.transform.position;
			sb.Append(string.Format(CultureInfo.InvariantCulture, "\n  player {0} at {1:0.##} {2:0.##} {3:0.##}", p.name, v.x, v.y, v.z));
		}
		return sb.ToString();
	}
}
