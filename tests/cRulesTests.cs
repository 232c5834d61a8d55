/*
 * Unit tests that configure build rules, piles and game data by hand, then check which moves the
 * rule checks accept. The first two tests build their own piles through the card helper. The last
 * sets the static game data before asking how many moves remain.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The rules that the drags, the auto-move and the no-more-moves window rest on.
/// </summary>
public class cRulesTests {

	/// <summary>
	/// Creates a card and, when a pile is given, adds it to that pile so later checks find it
	/// there.
	/// </summary>
	private static cCard card(cEnums.eCARD type, cEnums.eSUIT suit, cCardRoots root = null) {
		cCard c = new cCard(type, suit);
		if (root != null) root.addCard(c);
		return c;
	}

	[Fact]
	public void FoundationTakesTheBaseCardThenTheNextInSuitOneAtATime() {
		cBuildRules rules = new cBuildRules();
		rules.m_baseCard = cEnums.eCARD.ACE;
		rules.m_buildOrder = cEnums.eBUILD_ORDER.eBUILD_ORDER_UP;
		rules.m_suitOrder = cEnums.eSUIT_ORDER.eSUIT_ORDER_SAME;
		rules.m_minCardsToMove = 1;
		rules.m_maxCardsToMove = 1;
		cCardRoots foundation = new cCardRoots();

		// The foundation is still empty, so only the ace base card could start it; a two is
		// refused.
		Assert.False(rules.checkBuildOnFoundationRules(foundation, new List<cCard> { card(cEnums.eCARD.TWO, cEnums.eSUIT.HEARTS) }));
		card(cEnums.eCARD.ACE, cEnums.eSUIT.HEARTS, foundation);
		Assert.True(rules.checkBuildOnFoundationRules(foundation, new List<cCard> { card(cEnums.eCARD.TWO, cEnums.eSUIT.HEARTS) }));
		Assert.False(rules.checkBuildOnFoundationRules(foundation, new List<cCard> { card(cEnums.eCARD.TWO, cEnums.eSUIT.CLUBS) }));
		Assert.False(rules.checkBuildOnFoundationRules(foundation, new List<cCard> { card(cEnums.eCARD.THREE, cEnums.eSUIT.HEARTS) }));
		// A two-card run is refused even though it is in sequence, because at most one card may
		// move.
		Assert.False(rules.checkBuildOnFoundationRules(foundation, new List<cCard> { card(cEnums.eCARD.TWO, cEnums.eSUIT.HEARTS), card(cEnums.eCARD.THREE, cEnums.eSUIT.HEARTS) }));
	}

	[Fact]
	public void TableauTakesABaseCardWhenEmptyAndARunIsTakenOnlyInOneSuit() {
		cBuildRules tableauRules = new cBuildRules();
		tableauRules.m_baseCard = cEnums.eCARD.KING;
		tableauRules.m_buildOrder = cEnums.eBUILD_ORDER.eBUILD_ORDER_DOWN;
		tableauRules.m_takeRules = cEnums.eTAKE_RULES.eTAKE_RULES_FOUNDATION;
		cBuildRules foundationRules = new cBuildRules();
		foundationRules.m_buildOrder = cEnums.eBUILD_ORDER.eBUILD_ORDER_DOWN;
		foundationRules.m_suitOrder = cEnums.eSUIT_ORDER.eSUIT_ORDER_SAME;

		cCardRoots pile = new cCardRoots();
		List<cCard> queen = new List<cCard> { card(cEnums.eCARD.QUEEN, cEnums.eSUIT.HEARTS) };
		// On an empty pile only a king may start; once the king of spades is down, the queen of
		// hearts is accepted.
		Assert.False(tableauRules.checkBuildOnTableauRules(pile, queen, cEnums.eSPECIAL_RULES.NONE));
		cCard king = card(cEnums.eCARD.KING, cEnums.eSUIT.SPADES, pile);
		Assert.True(tableauRules.checkBuildOnTableauRules(pile, queen, cEnums.eSPECIAL_RULES.NONE));

		card(cEnums.eCARD.QUEEN, cEnums.eSUIT.HEARTS, pile);
		// The king-queen run cannot be taken under foundation take rules; switching to tableau
		// take rules allows it.
		Assert.False(tableauRules.checkTakeFromTableauRules(king, foundationRules));
		tableauRules.m_takeRules = cEnums.eTAKE_RULES.eTAKE_RULES_TABLEAU;
		Assert.True(tableauRules.checkTakeFromTableauRules(king, foundationRules));
	}

	[Fact]
	public void BuildingGameCountsMovesToFoundationsAndDeckClicks() {
		cGameData data = new cGameData("40-thieves");
		// The game data is held in a static field, so it is shared beyond this test.
		cGame.m_gameData = data;
		foreach (cCardRoots t in data.m_tableaus) card(cEnums.eCARD.KING, cEnums.eSUIT.HEARTS, t).isOpen = true;
		Assert.Equal(0, data.isNoMoreMoves());

		data.m_numRedeals = 0;
		card(cEnums.eCARD.ACE, cEnums.eSUIT.CLUBS, data.m_deck2).isOpen = true;
		// With no redeals left, the open ace is the one counted move; allowing one redeal raises
		// the count to two.
		Assert.Equal(1, data.isNoMoreMoves());
		data.m_numRedeals = 1;
		Assert.Equal(2, data.isNoMoreMoves());
	}
}
