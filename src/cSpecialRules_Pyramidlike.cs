using System.Collections.Generic;

/// <summary>
/// Pairing games: free cards whose ranks add up to the game's total (13 or 14) are removed together.
/// </summary>
public class cSpecialRules_Pyramidlike : cSpecialRules {

	public cSpecialRules_Pyramidlike() {
		m_isPyramidlike = true;
	}

	public int getMaxPoolLength() {
		return 2;
	}

	public bool checkPool(List<cCard> pool) {
		int total = (m_rulesType == cEnums.eSPECIAL_RULES.PAIRS_13) ? 13 : 14;
		int sum = 0;
		foreach (cCard c in pool) sum += (int)c.type;
		return sum == total;
	}

	public override bool checkForVictory() {
		foreach (cCardRoots t in m_gameData.m_tableaus) {
			if (t.m_cards.Count > 0) return false;
		}
		return true;
	}

	/// <summary>
	/// The sets that checkPool takes among the free cards, plus a useful deck click.
	/// </summary>
	public override int isHavePossibleMoves() {
		List<cCard> free = new List<cCard>();
		foreach (cCardRoots t in m_gameData.m_tableaus) {
			if (t.m_cards.Count > 0 && !t.isTableauLocked()) free.Add(t.m_cards[t.m_cards.Count - 1]);
		}
		if (m_gameData.m_deck2.m_cards.Count > 0) free.Add(m_gameData.m_deck2.m_cards[m_gameData.m_deck2.m_cards.Count - 1]);

		int n = isDeckClickUseful() ? 1 : 0;
		for (int i = 0; i < free.Count; i++) {
			if (checkPool(new List<cCard> { free[i] })) n++;
			for (int j = i + 1; j < free.Count; j++) {
				if (checkPool(new List<cCard> { free[i], free[j] })) n++;
			}
		}
		return n;
	}
}
