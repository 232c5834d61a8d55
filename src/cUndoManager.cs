using System.Collections.Generic;

/// <summary>
/// Recorded moves in groups, a group to a player's move.
/// </summary>
public class cUndoManager {

	private List<List<cAction>> m_groups = new List<List<cAction>>();

	/// <summary>
	/// A move starts a new group, but a move out of the hand joins the pickup it completes.
	/// </summary>
	public void addAction(cAction action) {
		if (action.m_source.m_rootType != cEnums.eROOT_TYPE.HAND) m_groups.Add(new List<cAction>());
		addActionToLastGroup(action);
	}

	public void addActionToLastGroup(cAction action) {
		if (m_groups.Count == 0) m_groups.Add(new List<cAction>());
		m_groups[m_groups.Count - 1].Add(action);
	}

	public void addActionsToLastGroup(List<cAction> actions) {
		foreach (cAction action in actions) addActionToLastGroup(action);
	}

	public cAction getLastAction() {
		if (m_groups.Count == 0) return null;
		List<cAction> group = m_groups[m_groups.Count - 1];
		return group[group.Count - 1];
	}

	/// <summary>
	/// Reverts the last group, its newest action first.
	/// </summary>
	public void undo(cEnums.eFLYING_CARD_MODE mode) {
		if (m_groups.Count == 0) return;

		List<cAction> group = m_groups[m_groups.Count - 1];
		m_groups.RemoveAt(m_groups.Count - 1);

		for (int i = group.Count - 1; i >= 0; i--) {
			group[i].undo(mode);
		}
	}

	public void undoAll() {
		while (m_groups.Count > 0) {
			undo(cEnums.eFLYING_CARD_MODE.NONE);
		}
	}
}
