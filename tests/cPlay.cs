using System;
using System.IO;
using System.Text;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the host's scenes and typed commands, with an unshuffled deck and a data folder of the tests' own.
/// </summary>
static class cPlay {

	public static string m_dataPath = Path.Combine(Path.GetTempPath(), "solitaire-tests-" + Guid.NewGuid());

	static cPlay() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_dataPath);
		cDebug.m_isShuffleDeck = false;
	}

	public static cGameData data { get { return cGame.m_gameData; } }

	/// <summary>
	/// Starts the Game scene with these rules and waits for the deal.
	/// </summary>
	public static void game(string rules) {
		cGlobal.m_rulesFilename = rules;
		cHost.start("Game");
		run("wait 8");
	}

	public static string run(params string[] lines) {
		StringBuilder sb = new StringBuilder();
		TextWriter console = Console.Out;
		StringWriter capture = new StringWriter();
		Console.SetOut(capture);
		try {
			foreach (string line in lines) sb.Append(cHost.execute(line));
		} finally {
			Console.SetOut(console);
		}
		return capture + sb.ToString();
	}

	public static cCard top(cCardRoots root) {
		return root.m_cards[root.m_cards.Count - 1];
	}

	/// <summary>
	/// A point on the visible part of a card, or the middle of an empty place.
	/// </summary>
	public static Vector3 at(cCard card) {
		return card.m_view.transform.position + new Vector3(0, 85, 0);
	}

	public static Vector3 at(cCardRoots root) {
		return root.m_cards.Count > 0 ? at(top(root)) : root.m_pos;
	}

	public static string click(Vector3 p) {
		return run(FormattableString.Invariant($"click {p.x} {p.y}"), "wait 0.3");
	}

	public static string drag(Vector3 from, Vector3 to) {
		return run(FormattableString.Invariant($"press {from.x} {from.y}"), FormattableString.Invariant($"move {to.x} {to.y}"), FormattableString.Invariant($"release {to.x} {to.y}"), "wait 1.5");
	}

	public static string names(cCardRoots root) {
		StringBuilder sb = new StringBuilder();
		foreach (cCard c in root.m_cards) sb.Append((int)c.type + (c.isOpen ? "+" : "-") + c.suit.ToString()[0] + " ");
		return sb.ToString().Trim();
	}

	public static GameObject find(string path) {
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (GameObject go in Engine.allObjects()) {
			if (t == null && go.name == parts[0]) t = go.transform;
		}
		for (int i = 1; i < parts.Length; i++) t = t.FindChild(parts[i]);
		return t.gameObject;
	}

	public static string text(string path) {
		return find(path).GetComponent<UILabel>().text;
	}
}
