// Plays the host's part, which the engine and its scene files would play: builds the scenes the
// scripts expect, runs frames, takes typed commands as mouse, keys and button presses, and prints
// what the screen shows as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class cHost {

	private static Vector3 m_mouse;
	private static bool m_isMouseHeld;

	public static void Main() {
		start("Splash");
		string line;
		while (!Engine.m_isQuit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Console.Write(execute(line));
		}
		// the end of the input quits the application
		if (!Engine.m_isQuit) Application.Quit();
	}

	/// <summary>
	/// Forgets the scene and loads the given level with a first frame.
	/// </summary>
	public static void start(string level) {
		Engine.reset();
		Engine.registerScene("Splash", buildSplash);
		Engine.registerScene("MainMenu", buildMainMenu);
		Engine.registerScene("Game", buildGame);
		m_isMouseHeld = false;
		Application.LoadLevel(level);
		frame(new KeyCode[0]);
	}

	/// <summary>
	/// Runs one typed command; returns what it prints.
	/// </summary>
	public static string execute(string line) {
		string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return string.Empty;

		switch (w[0]) {
		case "wait":
			for (float t = 0; t < number(w[1]) - 0.001f && !Engine.m_isQuit; t += Engine.m_frameTime) frame(new KeyCode[0]);
			return string.Empty;
		case "click":
			mouse(w, true);
			frame(new KeyCode[0]);
			mouse(w, false);
			break;
		case "press":
		case "move":
			mouse(w, true);
			break;
		case "release":
			mouse(w, false);
			break;
		case "key":
			List<KeyCode> keys = new List<KeyCode>();
			for (int i = 1; i < w.Length; i++) keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[i]));
			frame(keys);
			return string.Empty;
		case "send":
			GameObject target = GameObject.Find(w[1]);
			if (target == null) return "no object " + w[1] + "\n";
			target.SendMessage(w[2], w.Length > 3 ? w[3] : null);
			break;
		case "show":
			frame(new KeyCode[0]);
			return screen();
		case "quit":
			Application.Quit();
			return string.Empty;
		default:
			return "unknown command " + w[0] + "\n";
		}
		frame(new KeyCode[0]);
		return string.Empty;
	}

	private static float number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static void mouse(string[] w, bool held) {
		m_mouse = new Vector3(number(w[1]), number(w[2]), 0);
		m_isMouseHeld = held;
	}

	private static void frame(IEnumerable<KeyCode> keys) {
		List<KeyCode> held = new List<KeyCode>(keys);
		if (m_isMouseHeld) held.Add(KeyCode.Mouse0);
		Engine.setInput(held, m_mouse);
		Engine.frame();
	}

	/// <summary>
	/// The level, then each active object with a widget: path, world x and y, sprite or text, depth and tint.
	/// </summary>
	public static string screen() {
		StringBuilder sb = new StringBuilder("level " + Application.loadedLevelName + "\n");
		foreach (GameObject go in Engine.activeObjects()) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;

			Vector3 p = go.transform.position;
			string at = " (" + p.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";

			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget != null) {
				string what = (widget is UISprite) ? "sprite " + ((UISprite)widget).spriteName : "text \"" + ((UILabel)widget).text.Replace("\n", "\\n") + "\"";
				string tint = (widget.color.r == 1 && widget.color.g == 1 && widget.color.b == 1) ? string.Empty : (widget.color.g == 1 ? " tint green" : " tint red");
				sb.Append(path + at + " " + what + " depth " + widget.depth + tint + "\n");
			}
			Animator animator = go.GetComponent<Animator>();
			if (animator != null) sb.Append(path + " animator " + animator.m_state + "\n");
			Blur blur = go.GetComponent<Blur>();
			if (blur != null) sb.Append(path + " blur " + (blur.enabled ? "on" : "off") + "\n");
		}
		return sb.ToString();
	}

	/***************************************************************************/
	// SCENES
	/***************************************************************************/
	private static GameObject make(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	private static GameObject sprite(string name, GameObject parent, string spriteName, bool active = true) {
		GameObject go = make(name, parent, active);
		go.AddComponent<UISprite>().spriteName = spriteName;
		return go;
	}

	private static GameObject label(string name, GameObject parent, string text, bool active = true) {
		GameObject go = make(name, parent, active);
		go.AddComponent<UILabel>().text = text;
		return go;
	}

	/// <summary>
	/// A window button at x, y that toggles its windows.
	/// </summary>
	private static void button(string name, float x, float y, params GameObject[] windows) {
		GameObject go = sprite(name, null, "Button_" + name);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(120, 60, 0);
		AnimationButton b = go.AddComponent<AnimationButton>();
		b.openWindows = windows;
		b.closeWindows = windows;
	}

	private static void camera() {
		GameObject go = make("Camera", null);
		go.AddComponent<Camera>();
		go.AddComponent<CameraBlur>();
		go.AddComponent<Blur>();
	}

	private static void background() {
		sprite("TableBackground", null, string.Empty).tag = "TableBackground";
	}

	private static void buildSplash() {
		sprite("Splash", null, "Splash").AddComponent<StartGame>();
	}

	private static void buildMainMenu() {
		background();
		camera();

		GameObject menu = make("Menu", null);
		cMainMenu m = menu.AddComponent<cMainMenu>();
		m.m_fade = sprite("Fade", menu, "Fade", false);
		m.m_buttonsSets = new GameObject[] { label("Buttons0", menu, "Play | Options"), label("Buttons1", menu, "Back") };
		m.m_mainMenus = new GameObject[] {
			label("SpiderMenu", menu, "spider-one-suit | spiders-cells | 40-thieves | WSpider"),
			label("PyramidMenu", menu, "pyramid | juvenile")
		};

		GameObject options = sprite("OptionsWindow", null, "Window_options", false);
		options.AddComponent<Animator>();
		button("Options", 560, 330, options, sprite("OptionsShade", null, "Shade", false));

		GameObject banner = make("Banner", null);
		cFloatingAdds adds = banner.AddComponent<cFloatingAdds>();
		adds.m_label = label("Label", banner, string.Empty).GetComponent<UILabel>();
	}

	private static void buildGame() {
		background();
		camera();

		GameObject code = make("Code", null);
		cGame game = code.AddComponent<cGame>();
		game.m_camera = GameObject.Find("Camera").GetComponent<Camera>();
		game.m_gameField = make("GameField", null).transform;
		game.m_shadowShift = new Vector3(8, -8, 0);

		game.m_typeWindow = make("TypeWindow", null);
		label("WSpider", game.m_typeWindow, "Choose a layout: spider-one-suit | spiders-cells", false);

		game.m_victoryWindow = make("VictoryWindow", null, false);
		GameObject title = make("tittle", game.m_victoryWindow);
		for (int i = 1; i <= 3; i++) label("t_vin" + i, title, "Victory " + i, false);
		GameObject win = make("Win", game.m_victoryWindow);
		label("Timer", make("Time", win), string.Empty);
		label("Timer", make("BestTime", win), string.Empty);

		game.m_noMoreMovesWindow = label("NoMoreMovesWindow", null, "No more moves", false);
		game.m_helpWindow = make("HelpWindow", null, false);
		label("Label", game.m_helpWindow, string.Empty);
		game.m_fade = sprite("Fade", null, "Fade", false);
		button("Help", 560, 330, game.m_helpWindow);

		GameObject timer = label("GameTimer", null, string.Empty);
		timer.tag = "GameTimer";
		timer.AddComponent<cTimer>();

		GameObject banner = make("Banner2", null);
		banner.AddComponent<cFloatingAdds2>();
		GameObject add = make("Add", banner, false);
		add.AddComponent<Animator>();
		label("Label", make("Button", add), string.Empty);
	}
}
