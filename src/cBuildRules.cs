using System.Collections.Generic;

/// <summary>
/// How cards build on a foundation or a tableau, and which runs can be taken from a tableau.
/// </summary>
public class cBuildRules {

	public cEnums.eBUILD_ORDER m_buildOrder;
	public cEnums.eSUIT_ORDER m_suitOrder;
	public cEnums.eCARD m_baseCard;
	public int m_minCardsToMove;
	public int m_maxCardsToMove;
	public cEnums.eFILL_FREE_TABLEAU_RULES m_fillFreeTableauRules;
	public cEnums.eTAKE_RULES m_takeRules;
	public bool m_isNeedCheckOrderBeforeAddToTableau;

	/// <summary>
	/// Does next follow prev by order and suit?
	/// </summary>
	private bool isFollow(cCard prev, cCard next) {
		int step = (m_buildOrder == cEnums.eBUILD_ORDER.eBUILD_ORDER_UP) ? 1 : -1;
		if ((int)next.type - (int)prev.type != step) return false;
		if (m_suitOrder == cEnums.eSUIT_ORDER.eSUIT_ORDER_SAME && next.suit != prev.suit) return false;
		return true;
	}

	private bool isRun(List<cCard> cards, int from) {
		for (int i = from + 1; i < cards.Count; i++) {
			if (!isFollow(cards[i - 1], cards[i])) return false;
		}
		return true;
	}

	public bool checkBuildOnFoundationRules(cCardRoots foundation, List<cCard> cards) {
		if (cards.Count < m_minCardsToMove || cards.Count > m_maxCardsToMove) return false;

		if (foundation.m_cards.Count == 0) {
			if (cards[0].type != m_baseCard) return false;
		} else if (!isFollow(foundation.m_cards[foundation.m_cards.Count - 1], cards[0])) {
			return false;
		}
		return isRun(cards, 0);
	}

	public bool checkBuildOnTableauRules(cCardRoots tableau, List<cCard> cards, cEnums.eSPECIAL_RULES solitaireType) {
		if (tableau.m_cards.Count == 0) {
			return m_fillFreeTableauRules == cEnums.eFILL_FREE_TABLEAU_RULES.eFILL_FREE_TABLEAU_RULES_ANY_CARD || cards[0].type == m_baseCard;
		}
		if (m_isNeedCheckOrderBeforeAddToTableau) {
			return isFollow(tableau.m_cards[tableau.m_cards.Count - 1], cards[0]);
		}
		return true;
	}

	/// <summary>
	/// The run from card to the top of its pile follows this object's order and suit, or those of rules.
	/// </summary>
	public bool checkTakeFromTableauRules(cCard card, cBuildRules rules) {
		cBuildRules order = (m_takeRules == cEnums.eTAKE_RULES.eTAKE_RULES_TABLEAU) ? this : rules;
		return order.isRun(card.myRoot.m_cards, card.m_indexInRoot);
	}
}
