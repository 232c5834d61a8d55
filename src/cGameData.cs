/*
 * Holds the rules of one solitaire game and the card roots (decks, foundations, tableaus, free
 * cells, hand) built from them. The constructor resets every field to defaults with clearData,
 * then reads an XML rules resource in loadRules, which overwrites only the settings present in the
 * file and finally derives m_numCards from the deck count and enabled suits. After loading, move
 * checks are handed to the two cBuildRules objects and the cSpecialRules instance, and createDeck
 * builds the card list from the same deck and suit settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class cGameData : MonoBehaviour {
	
	/// <summary>
	/// Derived at the end of loadRules as 52 per deck minus 13 per deck for each suit not enabled;
	/// createDeck compares its card count against it and uses it to size the shuffle.
	/// </summary>
	public int m_numCards;
	
	public string m_gameName = string.Empty;
	public string m_modeName = string.Empty;
	
	public int m_numDesks = 1;
	public int m_numDealCards = 1;
	/// <summary>
	/// Kept when the rules file has no redealNumber element.
	/// </summary>
	public int m_numRedeals = 1000;
	public int m_dealType = 0;		// 0 - in rows, 1 - in columns

	/// <summary>
	/// The suit flags are cleared at the start of loadRules and only turned on by suitsInGame
	/// elements, so a rules file without one yields zero cards.
	/// </summary>
	public bool m_isHearts = false;
	public bool m_isSpades = false;
	public bool m_isDiamonds = false;
	public bool m_isClubs = false;

	public bool m_isHideDeskAfterDeal = false;
	public bool m_isAutoMoveCardsToFoundation = false;
	public bool m_isHideTableau = false;
	public float m_shiftCardsOnTableauByX = 0;
	/// <summary>
	/// Vertical offset between stacked tableau cards; a cards-shift attribute on the tableaus
	/// element replaces both this and the X offset.
	/// </summary>
	public float m_shiftCardsOnTableauByY = cGlobal.m_shiftByOpenCards;
	
	/// <summary>
	/// Both deck roots are created in clearData with their root types set; only their positions
	/// come from the deskPos and deskPos2 elements.
	/// </summary>
	public cCardRoots m_deck;
	public cCardRoots m_deck2;

	public List<cCardRoots> m_foundations;			// в spider это то место, куда должна быть собрана одна масть
	public List<cCardRoots> m_tableaus;			// в spider это основной игровой стол

	public List<cCardRoots> m_freecells;			// в spider это трансферт

	public cCardRoots m_cardsInHand;						// в spider это места для разрыва последовательности при собирании

	/// <summary>
	/// This class only clears the pool and tests membership in isInPyramidlikePool; it never adds
	/// cards to it.
	/// </summary>
	public List<cCard> m_pyramidlikePool;

	public cBuildRules m_foundationsRules;

	public cBuildRules m_tableausRules;			// в spider сборка по убыванию костей, в одной масти

	public cSpecialRules m_specialRules;

	public string m_helpDescText = string.Empty;
	public string m_helpText = string.Empty;

	/// <summary>
	/// Order matters: clearData must run first so that sections missing from the rules file keep
	/// defaults, and so the lists and rule objects exist before loadRules fills them.
	/// </summary>
	public cGameData(string filename){
		
		clearData();
		loadRules(filename);
	}
	
	/// <summary>
	/// Passes through whatever integer the special rules report; the meaning of the value is
	/// defined by cSpecialRules.
	/// </summary>
	public int isNoMoreMoves(){			// можно ли еще сделать ход?
		return m_specialRules.isHavePossibleMoves();
	}
	
	public bool checkForVictory(){		// победили?
		
		return m_specialRules.checkForVictory();
	}
	
	/// <summary>
	/// Only forwards to the foundation rules; unlike the tableau take check, no move-count limit is
	/// applied here.
	/// </summary>
	public bool isCanAddThatCardsToFoundation(List<cCard> cards, cCardRoots foundation) {
		return m_foundationsRules.checkBuildOnFoundationRules(foundation, cards);
	}

	public bool isCanAddThatCardsToTableau(List<cCard> cards, cCardRoots tableau, cEnums.eSPECIAL_RULES solitaireType) {
		return m_tableausRules.checkBuildOnTableauRules(tableau, cards, solitaireType);
	}

	/// <summary>
	/// The count limits always come from m_tableausRules, whatever rules are passed in; the passed
	/// rules go only to checkTakeFromTableauRules. With min 1 and max 1, a sequence of 3 cards is
	/// rejected before the card itself is examined.
	/// </summary>
	public bool isCanTakeThatCardsFromTableau(cCard card, cBuildRules rules, int numCardsInSeq) {
		if (numCardsInSeq < m_tableausRules.m_minCardsToMove || numCardsInSeq > m_tableausRules.m_maxCardsToMove) {
			return false;
		}
		return m_tableausRules.checkTakeFromTableauRules(card, rules);
	}

	/// <summary>
	/// Closed cards can never be taken. The sequence length counts this card and every card after
	/// it in the root: with 7 cards in the root and this card at index 4, 7 - 4 = 3 cards would
	/// move.
	/// </summary>
	public bool isCanTakeCardFromTableau(cCard card, cCardRoots root, cBuildRules rules) {
		if (!card.isOpen) {
			return false;
		}
		int numCardsInSeq = (root.m_cards.Count - card.m_indexInRoot);
		return isCanTakeThatCardsFromTableau(card, rules, numCardsInSeq);
	}

	/// <summary>
	/// Resets every setting and creates empty roots, lists and rule objects; the special rules
	/// start as the NONE type until a specialRules element replaces them.
	/// </summary>
	private void clearData() {
		
		m_gameName = "NONAME GAME";
		m_modeName = "NONAME GAME MODE";
		
		m_helpText = string.Empty;

		m_numDesks = 1;
		m_numDealCards = 1;
		m_numRedeals = 1000;
		m_dealType = 0;
		
		m_isHearts = false;
		m_isSpades = false;
		m_isDiamonds = false;
		m_isClubs = false;

		m_isHideTableau = false;

		m_deck = new cCardRoots();
		m_deck.m_rootType = cEnums.eROOT_TYPE.DESK;
		
		m_deck2 = new cCardRoots();
		m_deck2.m_rootType = cEnums.eROOT_TYPE.DESK2;

		m_cardsInHand = new cCardRoots();
		m_cardsInHand.m_rootType = cEnums.eROOT_TYPE.HAND;

		m_foundations = new List<cCardRoots>();

		m_tableaus = new List<cCardRoots>();
		
		m_freecells = new List<cCardRoots>();

		m_foundationsRules = new cBuildRules();
		
		m_tableausRules = new cBuildRules();

		m_pyramidlikePool = new List<cCard>();

		m_specialRules = cSpecialRules.create(cEnums.eSPECIAL_RULES.NONE);

		m_isHideDeskAfterDeal = false;
		m_isAutoMoveCardsToFoundation = false;
		m_shiftCardsOnTableauByX = 0;
		m_shiftCardsOnTableauByY = cGlobal.m_shiftByOpenCards;

	}
	
	/// <summary>
	/// Linear scan comparing each pool entry with ==, so the cost grows with the pool size.
	/// </summary>
	public bool isInPyramidlikePool(cCard card) {
		foreach (cCard test in m_pyramidlikePool) {
			if (test == card) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Suits are reset here so each load starts with none enabled and only suitsInGame elements
	/// turn them on.
	/// </summary>
	private void loadRules(string filename){
				
		m_isHearts = false;
		m_isSpades = false;
		m_isDiamonds = false;
		m_isClubs = false;
	
		// The resource is looked up under the rules folder by name; if it is missing,
		// Resources.Load returns null and reading its text on the next line throws.
		TextAsset xmlFile = Resources.Load("rules/"+filename) as TextAsset;
		string xmlText = xmlFile.text;
    	XmlDocument doc = new XmlDocument();
		// With no resolver the parser does not fetch external entities or DTDs referenced by the
		// document.
		doc.XmlResolver = null;
    	doc.LoadXml(xmlText);
		string logText = string.Empty;
		
		
    	// Only the first rules element is read; its direct children are handled in document order,
    	// names not matched below are ignored, and a repeated element overwrites the earlier one.
    	XmlNodeList rules = doc.GetElementsByTagName("rules");
		for (int i=0; i<rules[0].ChildNodes.Count; ++i){
			XmlNode node=rules[0].ChildNodes[i];

			if(node.NodeType==System.Xml.XmlNodeType.Comment) continue;
			
			if(node.Name == "gameName"){
				string n = node.InnerText;
				m_gameName = n;
				logText += "gameName = " + n + "\n";
			}else if(node.Name == "modeName"){
				string n = node.InnerText;
				m_modeName = n;
				logText += "modeName = " + n + "\n";
			}else if(node.Name == "desc"){
				// Line breaks and tabs from the XML source are removed first, then each [br]
				// marker becomes a real line break: "One[br]\n\tTwo" ends as "One\nTwo".
				m_helpDescText = node.InnerText; 
				m_helpDescText = m_helpDescText.Replace("\n", string.Empty);
				m_helpDescText = m_helpDescText.Replace("\t", string.Empty);
				m_helpDescText = m_helpDescText.Replace("[br]", "\n");
			}else if(node.Name == "help"){
				m_helpText = node.InnerText; 
				m_helpText = m_helpText.Replace("\n", string.Empty);
				m_helpText = m_helpText.Replace("\t", string.Empty);
				m_helpText = m_helpText.Replace("[br]", "\n");
			}else if(node.Name=="specialRules"){
				// The type attribute must match an eSPECIAL_RULES name exactly; Enum.Parse throws
				// otherwise. The grid shift attributes are optional and default to 0.
				cEnums.eSPECIAL_RULES type = (cEnums.eSPECIAL_RULES)System.Enum.Parse(typeof(cEnums.eSPECIAL_RULES), node.Attributes.GetNamedItem("type").InnerText);
				cSpecialRules specialRules = cSpecialRules.create(type);
				float specialShiftX = 0;
				float specialShiftY = 0;

				string findName = "gridShiftX";
				if (node.Attributes.GetNamedItem(findName) != null) {
					specialShiftX =  float.Parse(node.Attributes.GetNamedItem(findName).InnerText);
				}

				findName = "gridShiftY";
				if (node.Attributes.GetNamedItem(findName) != null) {
					specialShiftY =  float.Parse(node.Attributes.GetNamedItem(findName).InnerText);
				}

				// The shift is stored in cGlobal and used by every later gridToReal call, so this
				// element must come before the position elements in the file for those positions
				// to be offset.
				cGlobal.setGridSpecialShift(specialShiftX, specialShiftY);

				// A fresh instance replaces the default one; its link back to this object is set
				// after the loop.
				m_specialRules = specialRules;
			}else if(node.Name == "numDesks"){
				int n = int.Parse(node.InnerText);
				m_numDesks = n;
				logText += "numDesks = " + n + "\n";
			}else if(node.Name == "dealNumber"){
				int n=int.Parse(node.InnerText);
				m_numDealCards = n;
				logText += "dealNumber = " + n + "\n";
			}else if(node.Name=="redealNumber"){
				int n=int.Parse(node.InnerText);
				m_numRedeals = n;
				logText += "redealNumber = " + n + "\n";
			}else if(node.Name=="dealType"){
				int n=int.Parse(node.InnerText);
				m_dealType=n;
				logText += "dealType = " + n + "\n";
			}else if(node.Name=="hideDeskAfterDeal"){
				// bool.Parse accepts only "true" or "false", in any letter case, with surrounding
				// whitespace allowed; anything else throws.
				bool n = bool.Parse(node.InnerText);
				m_isHideDeskAfterDeal = n;
				logText += "hideDeskAfterDeal = " + m_isHideDeskAfterDeal + "\n";
			}else if(node.Name=="autoMoveCardsToFoundation"){
				bool n = bool.Parse(node.InnerText);
				m_isAutoMoveCardsToFoundation = n;
				logText += "autoMoveCardsToFoundation = " + m_isAutoMoveCardsToFoundation + "\n";
			}else if(node.Name=="suitsInGame"){
				// Values add to the flags rather than replacing them, so two elements "red" and
				// "spades" enable hearts, diamonds and spades; an unrecognised value enables
				// nothing.
				string suits=node.InnerText;
				logText += "suitsInGame = " + suits + ": ";
				if(suits=="all"){
					m_isHearts = true;
					m_isSpades = true;
					m_isDiamonds = true;
					m_isClubs = true;
				}else if(suits=="hearts"){
					m_isHearts = true;
				}else if(suits=="spades"){
					m_isSpades = true;
				}else if(suits=="diamonds"){
					m_isDiamonds = true;
				}else if(suits=="clubs"){
					m_isClubs = true;
				}else if(suits=="red"){
					m_isHearts = true;
					m_isDiamonds = true;
				}else if(suits=="black"){
					m_isSpades = true;
					m_isClubs = true;
				}
				logText += "hearts = " + m_isHearts + " spades = " + m_isSpades + " diamonds = " + m_isDiamonds + " clubs = " + m_isClubs +"\n";
			}else if(node.Name=="deskPos"){
				float mx=float.Parse(node.Attributes.GetNamedItem("mx").InnerText);
				float my=float.Parse(node.Attributes.GetNamedItem("my").InnerText);
				logText += "deskPos = " + mx + ", " + my + "\n";
				// Grid cell coordinates become world positions here, using whatever grid shift is
				// set at this point in the file.
				m_deck.m_pos = cGlobal.gridToReal(mx, my);
			}else if(node.Name=="deskPos2"){
				float mx=float.Parse(node.Attributes.GetNamedItem("mx").InnerText);
				float my=float.Parse(node.Attributes.GetNamedItem("my").InnerText);
				logText += "deskPos2 = " + mx + ", " + my + "\n";
				m_deck2.m_pos = cGlobal.gridToReal(mx, my);
			}else if(node.Name=="fundations"){
				// The list is rebuilt, so a second fundations element replaces the first rather
				// than adding to it. Every child node must carry mx and my attributes.
				m_foundations = new List<cCardRoots>();

				for (int j=0;j<node.ChildNodes.Count;++j){
				
					XmlNode child=node.ChildNodes[j];
					float mx=float.Parse(child.Attributes.GetNamedItem("mx").InnerText);
					float my=float.Parse(child.Attributes.GetNamedItem("my").InnerText);
					logText += "foundation = " + mx + ", " + my + "\n";
					
					Vector3 gridPos=cGlobal.gridToReal(mx, my);
				
					cCardRoots foundation=new cCardRoots();
					foundation.m_rootType=cEnums.eROOT_TYPE.FOUNDATION;
					foundation.m_pos=gridPos;
					foundation.m_cards=new List<cCard>();
					// Each root records its own position in the list, so indexes run 0, 1, 2 in
					// file order.
					foundation.m_rootIndex = m_foundations.Count;
					
					m_foundations.Add(foundation);
				}
		
			}else if(node.Name=="tableaus"){
				m_tableaus=new List<cCardRoots>();
				
				XmlNode hide = node.Attributes.GetNamedItem("hide");
				if (hide != null) {
					m_isHideTableau = bool.Parse(hide.InnerText);
				}

				// Expects "x,y"; for example "0,30" gives an X shift of 0 and a Y shift of 30.
				// Both parts are required.
				XmlNode shift = node.Attributes.GetNamedItem("cards-shift");
				if (shift != null) {
					string[] shifts = shift.InnerText.Split(new char[]{','});
					m_shiftCardsOnTableauByX = float.Parse(shifts[0]);
					m_shiftCardsOnTableauByY = float.Parse(shifts[1]);
				}

				for (int j=0;j<node.ChildNodes.Count;++j){
				
					XmlNode child=node.ChildNodes[j];
					float mx=float.Parse(child.Attributes.GetNamedItem("mx").InnerText);
					float my=float.Parse(child.Attributes.GetNamedItem("my").InnerText);
					// Both start counts are required on every tableau child.
					int numCloseCards=int.Parse(child.Attributes.GetNamedItem("numCloseCardsAtStart").InnerText);
					int numOpenCards=int.Parse(child.Attributes.GetNamedItem("numOpenCardsAtStart").InnerText);
					logText += "tableau: pos (" + mx + ", " + my + ") closeNum = " + numCloseCards + " openNum = " + numOpenCards + "\n";
					
					Vector3 gridPos=cGlobal.gridToReal(mx, my);
				
					cCardRoots tableau=new cCardRoots();
					tableau.m_rootType=cEnums.eROOT_TYPE.TABLEAU;
					tableau.m_pos=gridPos;
					tableau.m_cards=new List<cCard>();
					
					tableau.m_numOpenCardsOnTableau=numOpenCards;
					tableau.m_numCloseCardsOnTableau=numCloseCards;
					
					tableau.m_rootIndex = m_tableaus.Count;

					// Optional comma-separated list of integers; for example "3,4" adds 3 and then
					// 4 to m_tableauLockedBy.
					if (child.Attributes.GetNamedItem("lockedBy") != null) {
						string[] lockedBys = child.Attributes.GetNamedItem("lockedBy").InnerText.Split(new char[]{','});
						foreach (string lockedBy in lockedBys) {
							tableau.m_tableauLockedBy.Add(int.Parse(lockedBy));
						}
					}

					m_tableaus.Add(tableau);
				}
			}else if(node.Name=="freecells"){
				
				m_freecells=new List<cCardRoots>();
				
				for (int j=0;j<node.ChildNodes.Count;++j){
				
					XmlNode child=node.ChildNodes[j];
				
					// Free cell coordinates are parsed as integers, so they must be whole numbers
					// here, unlike the other root positions.
					int mx=int.Parse(child.Attributes.GetNamedItem("mx").InnerText);
					int my=int.Parse(child.Attributes.GetNamedItem("my").InnerText);

					Vector3 gridPos=cGlobal.gridToReal(mx, my);
				
					cCardRoots freecell=new cCardRoots();
					freecell.m_rootType=cEnums.eROOT_TYPE.FREE_CELL;
					freecell.m_pos=gridPos;
					freecell.m_cards=new List<cCard>();
					freecell.m_numOpenCardsOnTableau=0;
					freecell.m_numCloseCardsOnTableau=0;
					freecell.m_rootIndex = m_freecells.Count;
					
					m_freecells.Add(freecell);
				}
			}else if (node.Name == "buildOnFoundationsRules"){
				// All five attributes are required and the enum names must match exactly; min and
				// max become the move-count limits of the rules object.
				cEnums.eCARD baseCard=(cEnums.eCARD)System.Enum.Parse(typeof(cEnums.eCARD), node.Attributes.GetNamedItem("baseCard").InnerText);
				int min=int.Parse(node.Attributes.GetNamedItem("min").InnerText);
				int max=int.Parse(node.Attributes.GetNamedItem("max").InnerText);
				cEnums.eBUILD_ORDER order=(cEnums.eBUILD_ORDER)System.Enum.Parse(typeof(cEnums.eBUILD_ORDER), node.Attributes.GetNamedItem("order").InnerText);
				cEnums.eSUIT_ORDER suit=(cEnums.eSUIT_ORDER)System.Enum.Parse(typeof(cEnums.eSUIT_ORDER), node.Attributes.GetNamedItem("suit").InnerText);
				
				logText += "build on foundations: baseCard = " + baseCard + " min = " + min + " max = " + max + " order = " + order + " suit = " + suit + "\n";
			
				m_foundationsRules=new cBuildRules();
				m_foundationsRules.m_buildOrder=order;
				m_foundationsRules.m_suitOrder=suit;
				m_foundationsRules.m_baseCard=baseCard;
				m_foundationsRules.m_minCardsToMove=min;
				m_foundationsRules.m_maxCardsToMove=max;
			}else if(node.Name=="buildOnTableauRules"){
				cEnums.eCARD baseCard=(cEnums.eCARD)System.Enum.Parse(typeof(cEnums.eCARD), node.Attributes.GetNamedItem("baseCard").InnerText);
				int min=int.Parse(node.Attributes.GetNamedItem("min").InnerText);
				int max=int.Parse(node.Attributes.GetNamedItem("max").InnerText);
				cEnums.eBUILD_ORDER order=(cEnums.eBUILD_ORDER)System.Enum.Parse(typeof(cEnums.eBUILD_ORDER), node.Attributes.GetNamedItem("order").InnerText);
				cEnums.eSUIT_ORDER suit=(cEnums.eSUIT_ORDER)System.Enum.Parse(typeof(cEnums.eSUIT_ORDER), node.Attributes.GetNamedItem("suit").InnerText);
				// needCheck is required here; fillFreeTableauRules and takeRules are optional and
				// fall back to the defaults set just below.
				bool needCheck=bool.Parse(node.Attributes.GetNamedItem("needCheck").InnerText);
				
				cEnums.eFILL_FREE_TABLEAU_RULES fillFreeTableauRules = cEnums.eFILL_FREE_TABLEAU_RULES.eFILL_FREE_TABLEAU_RULES_BASE_CARD;
				if (node.Attributes.GetNamedItem("fillFreeTableauRules") != null) {
					fillFreeTableauRules =  (cEnums.eFILL_FREE_TABLEAU_RULES)System.Enum.Parse(typeof(cEnums.eFILL_FREE_TABLEAU_RULES), node.Attributes.GetNamedItem("fillFreeTableauRules").InnerText);
				}

				cEnums.eTAKE_RULES takeRules = cEnums.eTAKE_RULES.eTAKE_RULES_TABLEAU;
				if (node.Attributes.GetNamedItem("takeRules") != null) {
					takeRules =  (cEnums.eTAKE_RULES)System.Enum.Parse(typeof(cEnums.eTAKE_RULES), node.Attributes.GetNamedItem("takeRules").InnerText);
				}

				logText += "build on tableau: baseCard = " + baseCard + " min = " + min + " max = " + max + " order = " + order + " suit = " + suit + " needCheck = " + needCheck +"\n";
			
				m_tableausRules=new cBuildRules();
				m_tableausRules.m_buildOrder=order;
				m_tableausRules.m_suitOrder=suit;
				m_tableausRules.m_baseCard=baseCard;
				m_tableausRules.m_minCardsToMove=min;
				m_tableausRules.m_maxCardsToMove=max;
				m_tableausRules.m_fillFreeTableauRules=fillFreeTableauRules;
				m_tableausRules.m_takeRules=takeRules;
				m_tableausRules.m_isNeedCheckOrderBeforeAddToTableau=needCheck;
			}

		}
		

		// For example two decks with "black" suits: 2 * 52 = 104, minus 26 for diamonds and 26 for
		// hearts, gives 52.
		int currentNumCards = m_numDesks * 52;
		if (!m_isClubs) currentNumCards-=13*m_numDesks;
		if (!m_isDiamonds) currentNumCards-=13*m_numDesks;
		if (!m_isHearts) currentNumCards-=13*m_numDesks;
		if (!m_isSpades) currentNumCards-=13*m_numDesks;

		m_numCards = currentNumCards;
		// Set whether the special rules are the default or loaded ones, so the rules object can
		// reach this data.
		m_specialRules.m_gameData = this;
		Debug.Log(logText);
	}

	/// <summary>
	/// Builds the cards grouped by deck, then by suit in the order hearts, spades, diamonds, clubs,
	/// then by rank 1 to 13, and optionally shuffles them.
	/// </summary>
	public List<cCard> createDeck() {
		List<cCard> cards = new List<cCard>();

		int curCardIndex = 0;
		for (int i=0;i<m_numDesks;i++){
			for (int suits=0;suits<4;suits++){
				
				
				if (suits == 0 && !m_isHearts) {			// hearts
					continue;
				}
				if (suits == 1 && !m_isSpades) {			// spades
					continue;
				}
				if (suits == 2 && !m_isDiamonds) {			// diamonds
					continue;
				}
				if (suits == 3 && !m_isClubs) {			// clubs
					continue;
				}
				

				for (int j=1;j<14;++j){
					
					// Only writes a log line when the count passes m_numCards; the card is still
					// created and added.
					if(curCardIndex>m_numCards-1) {
						Debug.Log("TOO MUCH CARDS!");
					}
					// Rank j and the suit index are cast straight to the eCARD and eSUIT enums, so
					// those enum values must line up with these loop numbers.
					cCard card=new cCard((cEnums.eCARD)j, (cEnums.eSUIT)suits);
					cards.Add(card);
					curCardIndex++;
				}
			}
		}
		
		// Shuffles by repeatedly moving a randomly chosen card to the end of the list; for 52
		// cards it runs between 156 and 259 times, since integer Random.Range excludes its upper
		// bound.
		if(cDebug.m_isShuffleDeck){
			int numIterations = Random.Range(m_numCards*3, m_numCards*5);
			for (int i=0;i<numIterations;++i) {
				int randomIndex = Random.Range(0, m_numCards-1);
				cCard card = cards[randomIndex];
				cards.RemoveAt(randomIndex);
				cards.Add(card);
			}
		}

		return cards;
	}
}
