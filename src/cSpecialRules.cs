using System.Collections.Generic;

/// <summary>
/// Victory and the moves left for the building games; pairing games get cSpecialRules_Pyramidlike.
/// </summary>
public class cSpecialRules {

	public cGameData m_gameData;
	public cEnums.eSPECIAL_RULES m_rulesType;
	public bool m_isPyramidlike = false;

	public static cSpecialRules create(cEnums.eSPECIAL_RULES type) {
		cSpecialRules rules = (type == cEnums.eSPECIAL_RULES.NONE) ? new cSpecialRules() : new cSpecialRules_Pyramidlike();
		rules.m_rulesType = type;
		return rules;
	}

	public virtual bool checkForVictory() {
		int n = 0;
		foreach (cCardRoots foundation in m_gameData.m_foundations) n += foundation.m_cards.Count;
		return n == m_gameData.m_numCards;
	}

	/// <summary>
	/// Does a click on the deck still do something (as cGame.onDeck decides)?
	/// </summary>
	protected bool isDeckClickUseful() {
		if (m_gameData.m_dealType == 0) {
			return m_gameData.m_numRedeals > 0 && m_gameData.m_deck.m_cards.Count + m_gameData.m_deck2.m_cards.Count > 0;
		}
		if (m_gameData.m_dealType == 1) {
			return m_gameData.m_deck.m_cards.Count > 0;
		}
		return false;
	}

	/// <summary>
	/// Can these cards go onto a tableau other than their own, a foundation the player may drop on, or an empty free cell?
	/// </summary>
	private bool isCanPlace(List<cCard> cards, cCardRoots from) {
		foreach (cCardRoots t in m_gameData.m_tableaus) {
			if (t != from && m_gameData.isCanAddThatCardsToTableau(cards, t, m_rulesType)) return true;
		}
		if (!m_gameData.m_isAutoMoveCardsToFoundation) {
			foreach (cCardRoots f in m_gameData.m_foundations) {
				if (m_gameData.isCanAddThatCardsToFoundation(cards, f)) return true;
			}
		}
		if (cards.Count == 1) {
			foreach (cCardRoots c in m_gameData.m_freecells) {
				if (c.m_cards.Count == 0) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The number of moves left; 0 only when there is none.
	/// </summary>
	public virtual int isHavePossibleMoves() {
		int n = isDeckClickUseful() ? 1 : 0;

		foreach (cCardRoots t in m_gameData.m_tableaus) {
			foreach (cCard c in t.m_cards) {
				if (!m_gameData.isCanTakeCardFromTableau(c, t, m_gameData.m_foundationsRules)) continue;
				if (isCanPlace(t.m_cards.GetRange(c.m_indexInRoot, t.m_cards.Count - c.m_indexInRoot), t)) n++;
			}
		}

		List<cCardRoots> singles = new List<cCardRoots>(m_gameData.m_freecells);
		singles.Add(m_gameData.m_deck2);
		foreach (cCardRoots r in singles) {
			if (r.m_cards.Count == 0) continue;
			if (isCanPlace(r.m_cards.GetRange(r.m_cards.Count - 1, 1), r)) n++;
		}
		return n;
	}
}
