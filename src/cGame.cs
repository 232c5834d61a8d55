/*
 * Runs one solitaire game scene: it builds the card piles for the chosen rules, deals, routes
 * mouse presses and releases to the pile that was hit, and shows the victory or no-more-moves
 * windows. Start calls startGame unless the rules name starts with 'W', in which case startGame
 * waits for onSelectGameType. Update does two things each frame: it releases queued flying cards
 * one at a time, and it advances the mode from deal to play to done. Cards being dragged sit in
 * m_gameData.m_cardsInHand, and every take is recorded in m_undoManager, so undoing the last group
 * is how held cards are put back. A few follow-up checks, such as victory and auto-move, go
 * through a single delayed slot that runs only once no card is flying.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class cGame : MonoBehaviour
{	
	/// <summary>
	/// Signature of the single delayed call kept in m_eventFunc; updateGameMode runs it once the
	/// delay has run out and the flying queue is empty.
	/// </summary>
	public delegate void funcPtr();

    //контрол
    public Camera m_camera;
    /// <summary>
    /// Parent of every pile view and of the drag shadow; dragged card positions are worked out in
    /// its local space.
    /// </summary>
    public Transform m_gameField;
    public GameObject m_typeWindow;
    public GameObject m_victoryWindow;
    public GameObject m_noMoreMovesWindow;
    public GameObject m_helpWindow;
    public GameObject m_fade;

    /// <summary>
    /// Added to the first held card's position to place the drag shadow when cards are picked up.
    /// </summary>
    public Vector3 m_shadowShift;

    //звуки
    public AudioClip m_sndCardFly;
    public AudioClip m_sndCardTake;
    public AudioClip m_sndCardDrop;
    public AudioClip m_sndUndo;
    public AudioClip m_sndVictory;
    public AudioClip m_sndApplo;
	public AudioClip m_sndPutToFoundation;
	public AudioClip m_sndNoMoreMoves;
	
    //данные игры, для того чтобы работали undo
    private cUndoManager m_undoManager;
    /// <summary>
    /// Static, so the static replaceDeckRootObjectWhenDealsEnds can read the redeal count; a new
    /// object replaces it in startGame.
    /// </summary>
    public static cGameData m_gameData;

    //игровой процесс
    public static cEnums.eGAME_MODE m_mode;
    /// <summary>
    /// Only onFoundation adds to this, at two points per card placed there.
    /// </summary>
    private int m_scores;
    /// <summary>
    /// Queue of cards waiting to fly. Each entry only carries the move's parameters, and Update
    /// creates the visible flying card from it. Static state outlives a scene reload in Unity, so
    /// Start empties it.
    /// </summary>
    public static List<cFlyingCard> m_flyingCards = new List<cFlyingCard>();
    /// <summary>
    /// Starts at 1 s, so the first queued card of the deal waits a second and later ones follow
    /// 0.07 s apart. The value drops only while the queue is not empty.
    /// </summary>
    private float m_timeToAddFlyingCard = 1.0f;


    /***** ОТСРОЧЕННЫЕ СОБЫТИЯ *****/
    private float m_waitToShowVictoryWindow;

    /// <summary>
    /// Single shadow sprite that follows the held cards; cardTakenToHand shows and sizes it,
    /// cardDropedFromHand hides it.
    /// </summary>
    private GameObject m_dragCardsShadow;

    //отсроченое исполнение функции (например необходимо проверить полет карт, автодвижение карт)
    private funcPtr m_eventFunc;

    /***** КЛИКИ И ПЕРЕТАСКИВАНИЕ *****/
    private string m_debugClick = string.Empty;

    /// <summary>
    /// Offset from the touch point to the origin of the hit object, with z cleared, so a dragged
    /// card keeps the grip it was picked up with instead of snapping its origin to the pointer.
    /// </summary>
    private Vector3 m_lastClickPoint = new Vector3();

    /// <summary>
    /// Static and reset in Start; a positive value means a fresh press is ignored until it counts
    /// down to zero.
    /// </summary>
    public static float m_waitAfterMoveCardsBeforeClick = 0;
    /// <summary>
    /// Very large at first, so nothing runs until a caller sets both m_eventFunc and a real delay.
    /// </summary>
    private float m_waitAndExecuteFunc = 1e+7f;


	/***************************************************************************/
	void Start ()
	{
		// Shared globals must be set up before the background, rules name and grid offsets below
		// are read.
		cGlobal.init();
		
        cGlobal.setGridSpecialShift(0.0f, 0.0f);

        //сбрасываем количество кликов на кнопки
        cButtonExtended.m_numTimesBlurActivated = 0;

		//фон
		GameObject.FindGameObjectWithTag("TableBackground").GetComponent<UISprite>().spriteName = "Back"+cGlobal.m_backgroundIndex;

        // Created once per scene and kept inactive until cards are picked up.
        m_dragCardsShadow = Instantiate(Resources.Load("cardsShadow") as GameObject) as GameObject;
        m_dragCardsShadow.transform.parent = m_gameField;
        m_dragCardsShadow.transform.localPosition = Vector3.zero;
        m_dragCardsShadow.transform.localScale = Vector3.one;
        m_dragCardsShadow.SetActive(false);

        // Static queue and click delay are cleared here because a reloaded scene keeps the values
        // from the previous game.
        m_flyingCards = new List<cFlyingCard>();

        m_waitAfterMoveCardsBeforeClick = 0;
        m_mode = cEnums.eGAME_MODE.eSTART_DEAL;

        // Rules names starting with 'W' first open the type window and show its child named after
        // the rules file; the game starts later from onSelectGameType.
        if (cGlobal.m_rulesFilename[0] == 'W') //если это выбор Виндоус - выбираем с какой компоновкой
        {
            m_mode = cEnums.eGAME_MODE.eGAME_SELECT_TYPE;
            m_typeWindow.transform.FindChild(cGlobal.m_rulesFilename).gameObject.SetActive(true);
        }

        if (m_mode != cEnums.eGAME_MODE.eGAME_SELECT_TYPE)
            startGame();
    }

    /***************************************************************************/
	void Update ()
	{
        // Cards are released from the queue one at a time, not all at once, so each gets its own
        // sound and its own start time.
        if (m_flyingCards.Count > 0) //перемещаем карты
        {
            m_timeToAddFlyingCard -= Time.deltaTime;
            if (m_timeToAddFlyingCard <= 0) // пора добавить летущую карту
            {
                // Front of the queue first, so cards fly in the order they were queued.
                cFlyingCard card = m_flyingCards[0];
                m_flyingCards.RemoveAt(0);

                // The queued entry is not the visible card. A new Card prefab gets a cFlyingCard
                // component holding the same card, path, open states and depth.
                GameObject obj = Instantiate(Resources.Load("Card") as GameObject) as GameObject;
                obj.AddComponent<cFlyingCard>().set(card.m_card, card.m_start, card.m_end, card.m_targetRoot, card.m_startOpen, card.m_endOpen, card.m_depth);
                // Later cards in the same batch follow 0.07 s apart. With 10 cards queued at the
                // deal, the first flies at 1 s and the last at about 1.63 s.
                m_timeToAddFlyingCard = 0.07f;

                //удаляем эту карту из собственного рута (карта уже условно вырвана и летит)
                if (card.m_sourceRoot != null)
                    card.m_sourceRoot.removeCard(card.m_card);

                // One fly sound for each card that leaves the queue.
                AudioSource.PlayClipAtPoint(m_sndCardFly, Vector3.zero);
            }
        }


        // eSTART_DEAL and eGAME_DONE both wait for the flying queue to empty before acting; input
        // is handled only in eGAME.
        switch (m_mode)
        {
            // Play begins only when the whole deal has landed, and the timer is unpaused at that
            // moment.
            case cEnums.eGAME_MODE.eSTART_DEAL: // проверяем нужно ли перейти на основной игровой режим
                if (m_flyingCards.Count == 0)
                {
                    m_mode = cEnums.eGAME_MODE.eGAME;
                    GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().m_isPaused = false;

                    // With no deck left and no redeals, the deck sign is set to closed right away.
                    if (m_gameData.m_deck.m_cards.Count == 0 && m_gameData.m_numRedeals == 0)    // подменяем комплект
                        replaceDeckRootObjectWhenDealsEnds();
                }
                break;
            case cEnums.eGAME_MODE.eGAME_DONE:	// показываем окошко и выход из игры
                // The victory window waits for every flying card, then for the delay set in
                // victory.
                if (m_flyingCards.Count == 0)
                {
                    m_waitToShowVictoryWindow -= Time.deltaTime;
                    if (m_waitToShowVictoryWindow <= 0)
                    {
                        showVictoryWindow();
                        // Pushed far into the future so the window and its sounds are shown only
                        // once.
                        m_waitToShowVictoryWindow = 1e6f;
                    }
                }
                break;
            // Only this mode reads the keyboard and mouse.
            case cEnums.eGAME_MODE.eGAME: // основной процесс игры
                updateGameMode();
                break;
        }
    }

    /***************************************************************************/
    void updateGameMode()
    {
        //undo по букве U (быстрая отладка)
        if (Input.GetKeyDown(KeyCode.U))
            onUndo();

        //automaticWin
        if (Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.J) && Input.GetKeyDown(KeyCode.V))
            victory();

        /**** АНИМИРУЕМ КАРТЫ НА ОДНОМ МЕСТЕ ****/
        if (m_gameData.m_cardsInHand.m_cards.Count > 0)
        {
            //позиция через которую тыкнули по карточкам
            Vector3 pos = m_camera.ScreenToWorldPoint(Input.mousePosition);
            // The held cards follow the pointer every frame while m_cardsInHand is not empty.
            pos.z = 0;

            //текущее удержание на этой карте
            Vector3 curTouch = pos + m_lastClickPoint;
            // Pointer plus the grab offset gives where the first held card's origin should be. If
            // the card was grabbed 10 units right of its origin, the offset x is -10, so the
            // origin stays 10 units left of the pointer.
            curTouch.z = 0;
            // Turned into game-field space because cardPos and the shadow's localPosition are both
            // in that space.
            curTouch = m_gameField.InverseTransformPoint(curTouch);

            // One shift computed from the first card is applied to all held cards and the shadow,
            // so their spacing stays the same.
            Vector3 shift = curTouch - m_gameData.m_cardsInHand.m_cards[0].cardPos;

            for (int i = 0; i < m_gameData.m_cardsInHand.m_cards.Count; i++)
                m_gameData.m_cardsInHand.m_cards[i].cardPos += shift;

            m_dragCardsShadow.transform.localPosition += shift;
        }

        /**** ОДИН ИЗ ВОЗМОЖНЫХ СПОСОБОВ ПРЕДОТВРАЩЕНИЯ СЛУЧАЙНОГО ДВОЙНОГО ПЕРЕТАСКИВАНИЯ КАРТЫ *****/
        //если тыкаем на карты - то останавливаем игру на определенное время
        if (m_waitAfterMoveCardsBeforeClick > 0)
            m_waitAfterMoveCardsBeforeClick -= Time.deltaTime;

        //узнаем тыкнули или только что отпустили
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
            inputUpdate();

        /**** ЗАПУСКАЕМ ОТСРОЧЕННЫЕ СОБЫТИЯ ****/
        if (m_eventFunc != null && m_flyingCards.Count == 0)
        {
            // The countdown only runs while no card is flying, so checks such as victory see the
            // piles after the cards have landed.
            m_waitAndExecuteFunc -= Time.deltaTime;
            if (m_waitAndExecuteFunc <= 0)
            {
                // Reset to a plain 1 s so the next deferred call has a delay, even if the caller
                // forgets to set one. The slot is cleared before the call, so a call the function
                // schedules itself is kept.
                m_waitAndExecuteFunc = 1.0f;
                // Only one function can be pending; setting m_eventFunc again before it runs
                // replaces the earlier one.
                funcPtr func = m_eventFunc;
                m_eventFunc = null;
                func();
            }
        }
    }

    /***************************************************************************/
    private void inputUpdate()
    {
        // inputUpdate is only called on the frame of a press or a release, so false here means a
        // release.
        bool mouseDown = Input.GetMouseButtonDown(0);

        // A press during the delay after a release is dropped, so a quick second tap cannot pick
        // up cards again at once.
        if (mouseDown && m_waitAfterMoveCardsBeforeClick > 0)    // обрабатывем перетаскивания карт
            return;

        // Each release starts a 0.2 s delay, unless one is already running.
        if (!mouseDown && m_waitAfterMoveCardsBeforeClick <= 0)
            m_waitAfterMoveCardsBeforeClick = 0.2f;

        // Both stay null when the ray hits nothing or hits an object with neither view;
        // clickOnTable then treats it as a click on empty table.
        cCard cardUnderClick = null;
        cCardRoots rootUnderClick = null;

        // Picking uses physics raycasts, so only objects with colliders can be clicked.
        Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            // A card hit gives both the card and the pile it lies in; a pile hit with no card
            // gives the pile and a null card.
            cCardView view = hit.transform.GetComponent<cCardView>();

            if (view != null)
            {
                cardUnderClick = view.card;
                rootUnderClick = cardUnderClick.myRoot;
            }
            else
            {
                cCardRootView rootView = hit.transform.GetComponent<cCardRootView>();
                if (rootView)
                {
                    cardUnderClick = null;
                    rootUnderClick = rootView.m_root;
                }
            }

            // Set on every hit, but it matters only when the hit is the press that picks the cards
            // up.
            m_lastClickPoint = hit.transform.position - hit.point;
            m_lastClickPoint.z = 0;
        }

        // Called even when nothing was hit, so a release over empty space can put held cards back.
        clickOnTable(rootUnderClick, cardUnderClick, mouseDown);
    }



    /***************************************************************************/
    // БЛОК ОТВЕЧАЮЩИЙ ЗА КЛИКИ ПО РУТАМ И КАРТАМ
    /***************************************************************************/
    private void clickOnTable(cCardRoots root, cCard card, bool mouseDown)
    {
        string msg = "Mouse down = " + mouseDown;

        if (root != null)
            msg += " root = " + root.m_rootType + root.m_rootIndex;
        else
            msg += " root = null";

        if (card != null)
            msg += " card = " + card.type + " " + card.suit;
        else
            msg += " card = null";

        // Each root type has its own handler; a root type not listed here is ignored.
        if (root != null)
        {
            if (root.m_rootType == cEnums.eROOT_TYPE.DESK)
                onDeck(root, card, mouseDown);
            else
                if (root.m_rootType == cEnums.eROOT_TYPE.DESK2)
                    onDeck2(root, card, mouseDown);
                else
                    if (root.m_rootType == cEnums.eROOT_TYPE.FOUNDATION)
                        onFoundation(root, card, mouseDown);
                    else
                        if (root.m_rootType == cEnums.eROOT_TYPE.TABLEAU)
                            onTableau(root, card, mouseDown);
                        else
                            if (root.m_rootType == cEnums.eROOT_TYPE.FREE_CELL)
                                onFreeCell(root, card, mouseDown);
        }
        else
        {
            // A release away from any pile undoes the take, which sends the cards back to where
            // they came from.
            if (m_gameData.m_cardsInHand.m_cards.Count != 0)    // отпустили карты в неизвестном пространстве
            {
                if (!mouseDown)
                    restoreCardsInHand();
            }
        }
    }

    /***************************************************************************/
    //тыкаем на деку
    private void onDeck(cCardRoots root, cCard card, bool mouseDown)
    {
        // The deck never takes dropped cards; a release over it just puts held cards back.
        if (!mouseDown)    // карты в руке не выкладываются
        {
            if (m_gameData.m_cardsInHand.m_cards.Count != 0)
                restoreCardsInHand();

            return;
        }

        //режим без сменки колод
        if (m_gameData.m_dealType == 3)
            return;

        // The deck cannot be used while cards are held.
        if (m_gameData.m_cardsInHand.m_cards.Count != 0)
            return;

        // Type 0 turns cards from m_deck onto m_deck2, and uses up one redeal each time a deal
        // empties the deck.
        if (m_gameData.m_dealType == 0)
        {
            // With no redeals left, clicking the deck does nothing.
            if (m_gameData.m_numRedeals <= 0) //редила нет мы в пролете
                return;

            // Clicking an empty deck turns the whole m_deck2 pile back onto it, all in one undo
            // step.
            if (m_gameData.m_deck.m_cards.Count == 0) //меняем стопки
            {
                cCardRoots.moveCardsFromTo(m_gameData.m_deck2, m_gameData.m_deck, cEnums.eCARD_MOVE_DIR.BACKWARD, m_gameData.m_deck2.m_cards.Count, m_undoManager);
            }
            else //выкладываем карты по numDealCards
            {
                // Deals m_numDealCards cards one by one onto m_deck2.
                cCardRoots.moveCardsFromTo(m_gameData.m_deck, m_gameData.m_deck2, cEnums.eCARD_MOVE_DIR.BACKWARD, m_gameData.m_numDealCards, m_undoManager, cEnums.eFLYING_CARD_MODE.ONE_BY_ONE);

                // The deal counts as emptying the deck when the count minus m_numDealCards is zero
                // or less. For example, 3 cards left with m_numDealCards 3 gives 0, which uses up
                // a redeal.
                if (m_gameData.m_deck.m_cards.Count - m_gameData.m_numDealCards <= 0)       // постепенно колода закончится
                {
                    // m_numRedeals counts the passes left, so it drops only when a deal ends a
                    // pass.
                    m_gameData.m_numRedeals--;
                    Debug.Log("Deck is empty. Number of redeal left: " + m_gameData.m_numRedeals);

                    // At zero the deck sign switches to closed, and in pyramid-like games the
                    // no-more-moves checker is set up.
                    if (m_gameData.m_numRedeals <= 0)     // подменяем комплект
                    {
                        replaceDeckRootObjectWhenDealsEnds();
                        addNoMoreMoviesChecker_PyramidlikeOnly();
                    }
                }
            }

            // Dealing cancels any half-built pyramid selection, removing its highlights.
            foreach (cCard c in m_gameData.m_pyramidlikePool)
                c.highlight(false, cGlobal.m_canDropHighlight);

            m_gameData.m_pyramidlikePool = new List<cCard>();
        }
        else
            if (m_gameData.m_dealType == 1)     //кладем в каждую стопку по numDealCards карт
            {
                // Type 1 deals numDealCards cards onto every tableau; with an empty deck the click
                // does nothing.
                if (m_gameData.m_deck.m_cards.Count == 0)
                    return;

                // Every tableau gets the same count from index 0. For example, 8 tableaus with
                // m_numDealCards 1 give total 8.
                int[] fromIndex = new int[m_gameData.m_tableaus.Count];
                int[] num = new int[m_gameData.m_tableaus.Count];
                int total = 0;

                for (int i = 0; i < m_gameData.m_tableaus.Count; i++)
                {
                    fromIndex[i] = 0;
                    num[i] = m_gameData.m_numDealCards;
                    total += m_gameData.m_numDealCards;
                }

                // Recorded in the undo manager, so one undo takes back the whole deal.
                cCardRoots.moveCardsFromOneSourceToManyTargets(m_gameData.m_deck, m_gameData.m_tableaus, fromIndex, num, m_undoManager);

                //обрабатываем закончились карты или нет
                if (m_gameData.m_deck.m_cards.Count - total <= 0) //постепенно колода закончится
                {
                    m_gameData.m_numRedeals--;
                    Debug.Log("Deck is empty. Number of redeal left: " + m_gameData.m_numRedeals);
                    // Here the sign is refreshed each time the deck runs out, and it shows closed
                    // or redeal depending on the count that is left.
                    replaceDeckRootObjectWhenDealsEnds();
                }

                //обязательно запускаем владение по всем столам
                m_eventFunc = checkAutoMoveFromAllTableau;
                // After the dealt cards land, every tableau is checked for runs that can move to
                // the foundation.
                m_waitAndExecuteFunc = 0.5f;
            }
    }

    /***************************************************************************/
    //изменияем объект для пустой колоды (в помоши реверснутая колода или пусто)
    public static void replaceDeckRootObjectWhenDealsEnds()
    {
        // Finds the deck view by the name startGame gives it; if there is no such object, nothing
        // happens.
        GameObject deckObj = GameObject.Find("Deck");

        if (deckObj == null)
            return;

        // Only the child sprite called "Sign" changes; the deck object itself stays.
        UISprite sprite = deckObj.transform.FindChild("Sign").GetComponent<UISprite>();

        // Zero or fewer redeals shows the closed sign, any left shows the redeal sign.
        if (m_gameData.m_numRedeals <= 0)
            sprite.spriteName = "Sign_close";
        else
            sprite.spriteName = "Sign_redeal";
    }

    /***************************************************************************/
    //тыкаем на деку "после перетаскивания"
    private void onDeck2(cCardRoots root, cCard card, bool mouseDown)
    {
        //пирамидка 
        if (m_gameData.m_specialRules.m_isPyramidlike)
        {
            // In pyramid-like games m_deck2 is part of pair selection, not a pile to drag from.
            onPyramidlike_clickOnTableauOrDeck2(root, card, mouseDown);
            return;
        }

        // Cards can't be dropped on m_deck2; a release there returns any held cards.
        if (!mouseDown)    // карты в руке не выкладываются
        {           
            if (m_gameData.m_cardsInHand.m_cards.Count != 0)
                restoreCardsInHand();

            return;
        }

        if (m_gameData.m_cardsInHand.m_cards.Count > 0)
            return;

        // A press takes only the top card of m_deck2, and the undo entry is what lets the card be
        // put back later.
        cCardRoots.moveCardsFromTo(m_gameData.m_deck2, m_gameData.m_cardsInHand, cEnums.eCARD_MOVE_DIR.BACKWARD, 1, m_undoManager);

        // Shows and places the drag shadow under the card just taken.
        cardTakenToHand();
    }



    /***************************************************************************/
    //тыкаем на собор карт
    private void onFoundation(cCardRoots root, cCard card, bool mouseDown)
    {
        // Foundations react only to the release that ends a drag.
        if (mouseDown)    //мы только закладываем карты, нам оно не нужно на "касание"
            return;

        //автомувинг - ничего не делаем в руку не берем
        if (m_gameData.m_isAutoMoveCardsToFoundation)
        {
            // When cards move to the foundation by themselves, a manual drop is refused and the
            // held cards go back.
            restoreCardsInHand();
            return;
        }

        if (m_gameData.m_cardsInHand.m_cards.Count == 0)    // нечего прибавлять
            return;

        // Cards that the rules won't accept for this foundation go back where they came from.
        if (!m_gameData.isCanAddThatCardsToFoundation(m_gameData.m_cardsInHand.m_cards, root))  // карты не нужные и не подходят
        {
            restoreCardsInHand();
            return;
        }
        
        // прибавляем очков
        m_scores += m_gameData.m_cardsInHand.m_cards.Count * 2;
        // Two points per card; dropping a run of 3 adds 6.
        cCardRoots.moveCardsFromTo(m_gameData.m_cardsInHand, root, cEnums.eCARD_MOVE_DIR.FOWARD, m_gameData.m_cardsInHand.m_cards.Count, m_undoManager);

        AudioSource.PlayClipAtPoint(m_sndPutToFoundation, Vector3.zero);

        // Checked right away, not through the delay slot; checkForVictory does nothing outside
        // eGAME.
        checkForVictory();
        
        // The drop sound and the no-more-moves check come after the move.
        cardDropedFromHand();
    }

    /***************************************************************************/
    //тыкаем на тейбло
    private void onTableau(cCardRoots root, cCard card, bool mouseDown)
    {
        //пирамидка 
        if (m_gameData.m_specialRules.m_isPyramidlike)
        {
            // Pyramid-like tableaus are for picking cards into pairs, not for dragging.
            onPyramidlike_clickOnTableauOrDeck2(root, card, mouseDown);
            return;
        }
        
        // Same root, two actions: a press tries to pick up, a release tries to drop.
        if (mouseDown) //пытаемся взять карты
            tryToTakeCardsFromTableau(root, card);
        else //пытаемся отдать в руках карты
            tryToAddCardsToTableau(root, card);        
    }

    /***************************************************************************/
    //тыкаем на фри селл (карманные ячейки)
    private void onFreeCell(cCardRoots root, cCard card, bool mouseDown)
    {
        // Free cells follow the tableau pattern: a press takes, a release drops.
        if (mouseDown) //пытаемся взять карты
            tryToTakeCardsFromFreeCell(root, card);
        else //пытаемся отдать в руках карты
            tryToAddCardsToFreeCell(root, card);
    }

    /***************************************************************************/
    //тыкаем по тейбло или по месту выбрасывания карт Деск2, в режиме Пирамида
    private void onPyramidlike_clickOnTableauOrDeck2(cCardRoots root, cCard card, bool mouseDown)
    {
        // Selection happens on release, so a press does nothing here.
        if (mouseDown)
            return;

        // A click on an empty pile area carries no card and is ignored.
        if (card == null)
            return;

        // Only the top card of its pile can be picked.
        if (card != card.myRoot.m_cards[card.myRoot.m_cards.Count - 1])    // необходимо взять последнюю карту в руте
            return;

        // A tableau that reports itself locked can't give up its top card.
        if (card.myRoot.isTableauLocked())
            return;

        // Clicking a card that is already picked removes it from the pool, so a second click
        // undoes the first.
        bool alreadyInPool = m_gameData.isInPyramidlikePool(card);

        if (alreadyInPool)       // убираем карту из пула
        {
            m_gameData.m_pyramidlikePool.Remove(card);
            card.highlight(false, cGlobal.m_canDropHighlight);
            AudioSource.PlayClipAtPoint(m_sndCardDrop, Vector3.zero);
            // Removing a card can leave a pool that the rules accept, so the pool is checked
            // again.
            pyramidlikeCheckAndRemoveCompletePool();
        }
        else              //  добавляем карту в пулл, дабы потом "сложить" его
        {
            // The card is highlighted while it is in the pool, and that highlight is the only
            // visible sign it was picked.
            m_gameData.m_pyramidlikePool.Add(card);
            card.highlight(true, cGlobal.m_canDropHighlight);

            // A pool the rules accept is cleared at once; otherwise it either grows or starts
            // over.
            if (!pyramidlikeCheckAndRemoveCompletePool())
            {
                // A full pool that still doesn't pass the rules is dropped. The method then calls
                // itself so the clicked card starts a new pool, and that call finds the card not
                // in the pool.
                if (m_gameData.m_pyramidlikePool.Count >= (m_gameData.m_specialRules as cSpecialRules_Pyramidlike).getMaxPoolLength())
                {
                    foreach (cCard c in m_gameData.m_pyramidlikePool)
                        c.highlight(false, cGlobal.m_canDropHighlight);

                    m_gameData.m_pyramidlikePool = new List<cCard>();
                    onPyramidlike_clickOnTableauOrDeck2(root, card, mouseDown);
                }
                else
                    AudioSource.PlayClipAtPoint(m_sndCardTake, Vector3.zero);
            }
        }
    }

    /***************************************************************************/
    //в режиме пирамида - проверяем пул и освобождаем его
    private bool pyramidlikeCheckAndRemoveCompletePool()
    {
        // The rules object decides if the pool forms a set that can be removed; if not, nothing
        // changes.
        if (!(m_gameData.m_specialRules as cSpecialRules_Pyramidlike).checkPool(m_gameData.m_pyramidlikePool))
            return false;

        // All pool cards go to foundations[0].
        for (int i = 0; i < m_gameData.m_pyramidlikePool.Count; i++)
        {
            cCard c = m_gameData.m_pyramidlikePool[i];
            // The first move opens a new undo group, and the rest are added to it, so one undo
            // brings back the whole set.
            if( i==0)
                cCardRoots.moveCardsFromTo(c.myRoot, m_gameData.m_foundations[0], cEnums.eCARD_MOVE_DIR.FOWARD, 1, m_undoManager, cEnums.eFLYING_CARD_MODE.ALL);
            else
            {
               cAction action = cCardRoots.moveCardsFromTo(c.myRoot, m_gameData.m_foundations[0], cEnums.eCARD_MOVE_DIR.FOWARD, 1, null, cEnums.eFLYING_CARD_MODE.ALL);
               m_undoManager.addActionToLastGroup(action);
            }          
        }

        // The pool list is replaced only after the loop, so the loop is not changed while it runs.
        m_gameData.m_pyramidlikePool = new List<cCard>();

        AudioSource.PlayClipAtPoint(m_sndPutToFoundation, Vector3.zero);

        // With deal type 3 and cards left in the deck, each empty tableau gets one card from the
        // deck.
        if (m_gameData.m_dealType == 3 && m_gameData.m_deck.m_cards.Count > 0) 
        {
            List<cCardRoots> dest = new List<cCardRoots>();
             
            //заполняем массив нашими тейлами
            foreach (cCardRoots r in m_gameData.m_tableaus)
            {
                // Only tableaus that are empty at this moment are filled.
                if (r.m_cards.Count <= 0)
                    dest.Add(r);
            }
            
            // One card for each empty tableau, each taken from index 0.
            int[] fromIndex = cGlobal.createUniformArray(dest.Count, 0);
            int[] num = cGlobal.createUniformArray(dest.Count, 1);

            List<cAction> actions = cCardRoots.moveCardsFromOneSourceToManyTargets(m_gameData.m_deck, dest, fromIndex, num, null);

            // The refill joins the same undo group as the removal, so one undo reverses both.
            m_undoManager.addActionsToLastGroup(actions);
            //обрабатываем закончились карты или нет
            if( m_gameData.m_deck.m_cards.Count - dest.Count <= 0)
                replaceDeckRootObjectWhenDealsEnds();
        }

        //открываем верхнюю карту
        foreach (cCardRoots tableau in m_gameData.m_tableaus)
        {
            // Every tableau's top card is turned face up after the removal.
            if (tableau.m_cards.Count > 0)
                tableau.m_cards[tableau.m_cards.Count - 1].isOpen = true;
        }

        //запускаем проверку 
        m_eventFunc = checkForVictory;
        // The victory check runs 0.7 s after the cards have landed.
        m_waitAndExecuteFunc = 0.7f;

        // Each time a set is removed, the no-more-moves checker is restarted or added.
        addNoMoreMoviesChecker_PyramidlikeOnly();
        
        return true;
    }

    /***************************************************************************/
    private void addNoMoreMoviesChecker_PyramidlikeOnly()
    {
        // Does nothing outside pyramid-like games.
        if (!m_gameData.m_specialRules.m_isPyramidlike)
            return;

        // Only one checker is kept on this object; if it exists, its wait is set back to 1.5 s
        // instead of adding another.
        cNoMoreMoviesChecker_PyramidlikeOnly com = gameObject.GetComponent<cNoMoreMoviesChecker_PyramidlikeOnly>();

        if (com != null)
        {
            com.m_waitTime = 1.5f;
            return;
        }

        // A new checker is given the no-more-moves window so it can show it.
        com = gameObject.AddComponent<cNoMoreMoviesChecker_PyramidlikeOnly>();
        com.m_window = m_noMoreMovesWindow;
    }
    /***************************************************************************/
    private void tryToTakeCardsFromFreeCell(cCardRoots freecell, cCard card)
    {
        // Only one take at a time; cards already in hand block another take.
        if (m_gameData.m_cardsInHand.m_cards.Count > 0)    // мы уже несем карты, кинуть больше мы не можем
            return;

        if (freecell.m_cards.Count == 0)   // тыкнули на фри селд - но там ничего нет
            return;

        // A free cell gives up one card per press.
        cCardRoots.moveCardsFromTo(freecell, m_gameData.m_cardsInHand, cEnums.eCARD_MOVE_DIR.FOWARD, 1, m_undoManager);

        cardTakenToHand();
    }

    /***************************************************************************/
    private void tryToAddCardsToFreeCell(cCardRoots freecell, cCard card)
    {
        // Only a single card can go into a free cell; anything else goes back.
        if (m_gameData.m_cardsInHand.m_cards.Count != 1) // выкладывать в фрисел можно только 1 карту
        {
            restoreCardsInHand();
            return;
        }

        // A free cell holds one card, so a taken cell sends the held card back.
        if (freecell.m_cards.Count > 0)    // тыкнули на фри селд - но.. там закрываются другие карты
        {
            restoreCardsInHand();
            return;
        }

        cCardRoots.moveCardsFromTo(m_gameData.m_cardsInHand, freecell, cEnums.eCARD_MOVE_DIR.FOWARD, m_gameData.m_cardsInHand.m_cards.Count, m_undoManager);

        cardDropedFromHand();
    }

    /***************************************************************************/
    private void tryToTakeCardsFromTableau(cCardRoots tableau, cCard card)
    {
        string msg = "Button down on " + tableau.m_rootType + tableau.m_rootIndex;

        if (card != null)
            msg += " card = " + card.type;
        else
            msg += " card = null(root object)";

        // Cards already held block another pick-up from a tableau.
        if (m_gameData.m_cardsInHand.m_cards.Count > 0)    // мы уже несем карты, кинуть больше мы не можем
        {
            msg += " already have cards in hand - return";
            return;
        }

        // A press on the empty tableau area gives no card and takes nothing.
        if (tableau.m_cards.Count == 0 || card == null)
        {
            msg += " tableau is empty, can't take cards - return";
            return;
        }

        // Face-down cards can't be picked up.
        if (!card.isOpen)    // нельзя тянуть закрытые карты
        {
            msg += " card closed - return";
            return;
        }

        // The clicked card and everything on top of it are taken together. For example, 7 cards
        // with the click on index 4 takes 3 cards, indexes 4 to 6.
        int n = tableau.m_cards.Count - card.m_indexInRoot;   // сколько карт мы возмем

        // The rules check covers the whole run, not only the clicked card.
        if (!m_gameData.isCanTakeThatCardsFromTableau(card, m_gameData.m_foundationsRules, n))
        {
            msg += " can't take that cards!";
            return;
        }

        // Recorded as its own undo step; restoreCardsInHand needs this to return the cards.
        cCardRoots.moveCardsFromTo(tableau, m_gameData.m_cardsInHand, cEnums.eCARD_MOVE_DIR.FOWARD, n, m_undoManager);

        cardTakenToHand();

        msg += " cards taken!";

        // The card left on top is turned face up right away.
        if (tableau.m_cards.Count > 0)
            tableau.m_cards[tableau.m_cards.Count - 1].isOpen = true;
    }
    /// <summary>
    /// Handles a release over a tableau: held cards either stay there, if the rules allow, or go
    /// back through undo.
    /// </summary>
    private void tryToAddCardsToTableau(cCardRoots tableau, cCard card)
    {
        string msg = "Button up on " + tableau.m_rootType + tableau.m_rootIndex;

        // A release with nothing held does nothing.
        if (m_gameData.m_cardsInHand.m_cards.Count == 0)    // нет карт в руке, кидать нечего
        {
            msg += " No cards in hand - return!";

            return;
        }

        // Dropping cards back on the tableau they came from is treated as a cancel and undoes the
        // take, so no new move is added.
        if (tableau == m_undoManager.getLastAction().m_source)    // мы взяли карты из этого столбца, и стоит вернуть и не мучаться
        {
            msg += " We take cards from this tableau - just restore it!";
            restoreCardsInHand();
            return;
        }

        // Whether the cards fit also depends on the rules type of the current game.
        if (!m_gameData.isCanAddThatCardsToTableau(m_gameData.m_cardsInHand.m_cards, tableau, m_gameData.m_specialRules.m_rulesType))
        {
            msg += " Can't add cards to this tableau! First card " + m_gameData.m_cardsInHand.m_cards[0].type;
            restoreCardsInHand();
            return;
        }

        // The whole held run moves as one step, and the undo group is the one started by the take.
        cCardRoots.moveCardsFromTo(m_gameData.m_cardsInHand, tableau, cEnums.eCARD_MOVE_DIR.FOWARD, m_gameData.m_cardsInHand.m_cards.Count, m_undoManager);
        cardDropedFromHand();

        msg += " Cards added!";

        // After a drop in auto-move games, that tableau is checked for a run that can leave.
        if (m_gameData.m_isAutoMoveCardsToFoundation)
            autoMoveCardsToFoundation(tableau);
    }

    /***************************************************************************/
    private void autoMoveCardsToFoundation(cCardRoots tableau)
    {
        // Looks for the first run in this tableau, counted from the bottom, that can leave, and
        // moves only that run.
        string msg = "Check auto move from " + tableau.m_rootType + tableau.m_rootIndex + "\n";

        // The loop goes over a copy, so moving cards out of the real tableau doesn't change the
        // list being walked.
        cCardRoots virtualTableau = cCardRoots.copyRoot(tableau);

        // Cards are tried from index 0 upward, so the longest qualifying run is found first.
        foreach (cCard c in virtualTableau.m_cards)
        {
            if (!c.isOpen)
                continue;

            msg += "Check card " + c.m_indexInRoot + "(" + c.name + ")  of " + tableau.m_cards.Count + "\n";

            // The run length uses the real tableau. For example, 8 cards checked at index 3 gives
            // a 5-card run.
            int n = tableau.m_cards.Count - c.m_indexInRoot;   // сколько карт мы возмем

            if (!m_gameData.isCanTakeThatCardsFromTableau(c, m_gameData.m_foundationsRules, n))
            {
                msg += "Can't take this cards from tableau!\n";
                continue;
            }

            msg += "try to move: ";

            // Holds the actual cards of the run for the foundation check, without moving them.
            List<cCard> virtualCards = new List<cCard>();

            for (int i = c.m_indexInRoot; i < tableau.m_cards.Count; i++)
            {
                msg += tableau.m_cards[i].name + " ";
                virtualCards.Add(tableau.m_cards[i]);
            }

            msg += "\n";

            //реальный тейбл конечно не сработает
            //создаем виртуальный тейбл и передаем его в полную проверку согласно правилам
            cCardRoots virtualFoundation = new cCardRoots();
            // The run is tested against a new, empty foundation root, not against one of the real
            // foundations.
            virtualFoundation.m_rootType = cEnums.eROOT_TYPE.FOUNDATION;

            if (m_gameData.isCanAddThatCardsToFoundation(virtualCards, virtualFoundation))  // мы можем автоматом перенести карты
            {
                //авто уборка должна происходить очень быстро
                float oldSpeed = cGlobal.m_flyCardSpeed;
                // The speed is raised only for this move and set back right after, so other moves
                // keep their speed.
                cGlobal.m_flyCardSpeed = 2.0f;

                //перемещаем карты
                cAction action = cCardRoots.moveCardsFromTo(tableau, m_gameData.m_foundations[0], cEnums.eCARD_MOVE_DIR.FOWARD, n, null, cEnums.eFLYING_CARD_MODE.ALL);

                //восстанавливаем скорость полета карт
                cGlobal.m_flyCardSpeed = oldSpeed;

                // The move is added to the last undo group, so one undo reverses both the drop and
                // the auto-move.
                m_undoManager.addActionToLastGroup(action);

                // The card under the run is turned face up, if there is one.
                if (c.m_indexInRoot - 1 >= 0)
                    tableau.m_cards[c.m_indexInRoot - 1].isOpen = true;

                AudioSource.PlayClipAtPoint(m_sndPutToFoundation, Vector3.zero);

                // Because the move adds flying cards, the victory check waits until they land and
                // then 0.7 s more.
                m_eventFunc = checkForVictory;
                m_waitAndExecuteFunc = 0.7f;

                msg += "Auto move ok!\n";

                // Only one run leaves per call; further runs wait for a later check.
                break;
            }
            else
                msg += "Can't add this cards to foundation!\n";
        }
    }

    /***************************************************************************/
    private void checkAutoMoveFromAllTableau()
    {
        // Runs after a type 1 deal; each tableau may move one run and set up the victory check.
        foreach (cCardRoots r in m_gameData.m_tableaus)
            autoMoveCardsToFoundation(r);
    }

    /***************************************************************************/
    private void checkForVictory()
    {
        //в режиме загрузки и конца прожигание ресурсов не нужно
        if (m_mode != cEnums.eGAME_MODE.eGAME)
            return;

        // Game data decides if the game is won; victory only switches the mode and starts the
        // delay.
        if (m_gameData.checkForVictory())
            victory();
    }
    /***************************************************************************/
    private void cardTakenToHand()
    {
        // Call only after cards are in hand, because the first and last held cards are read.
        AudioSource.PlayClipAtPoint(m_sndCardTake, Vector3.zero);
        m_dragCardsShadow.SetActive(true);

        // The vertical spread from the first to the last held card sets how tall the shadow is.
        float top = m_gameData.m_cardsInHand.m_cards[0].cardPos.y;
        float bottom = m_gameData.m_cardsInHand.m_cards[m_gameData.m_cardsInHand.m_cards.Count - 1].cardPos.y;

        // Fixed base height plus spread. For example, cards at y 0, -30 and -60 give 192 + 60 =
        // 252.
        float height = 192 + Mathf.Abs(bottom - top);

        m_dragCardsShadow.transform.localScale = new Vector3(132, height, 1);
        // Drawn one depth below the first card's "b0" sprite, so the shadow is behind the held
        // cards.
        m_dragCardsShadow.GetComponent<UISprite>().depth = m_gameData.m_cardsInHand.m_cards[0].m_view.transform.FindChild("b0").GetComponent<UISprite>().depth - 1;
        // Placed from the first card plus m_shadowShift; after this, updateGameMode moves it by
        // the same shift as the cards.
        m_dragCardsShadow.transform.localPosition = m_gameData.m_cardsInHand.m_cards[0].cardPos + m_shadowShift;
    }

    /***************************************************************************/
    private void cardDropedFromHand(bool needCheckForNoMoreMoves = true)
    {
        // Hides the shadow on every drop or return; the no-more-moves check follows only in eGAME.
        AudioSource.PlayClipAtPoint(m_sndCardDrop, Vector3.zero);
        m_dragCardsShadow.SetActive(false);

        // After a victory or during the deal, no window is shown.
        if (m_mode == cEnums.eGAME_MODE.eGAME)
        {
            if (!needCheckForNoMoreMoves)
                return;

            // Both scorpion rule files never trigger the no-more-moves window.
            if (cGlobal.m_rulesFilename == "scorpion-double")
                return;

            if (cGlobal.m_rulesFilename == "scorpion")
                return;
            
            // A result of zero from isNoMoreMoves shows the window; any other value leaves it
            // hidden.
            if (m_gameData.isNoMoreMoves() != 0)                 
                return;

            // Stays open until an undo hides it.
            m_noMoreMovesWindow.SetActive(true);
        }                           
    }

    /***************************************************************************/
    private void restoreCardsInHand()
    {
        // Returns right away when nothing is held, so calling it more than once is harmless.
        if (m_gameData.m_cardsInHand.m_cards.Count == 0)
            return;

        // Putting cards back means undoing the last group, so this depends on that group being the
        // take.
        m_undoManager.undo(cEnums.eFLYING_CARD_MODE.ALL);
        // False skips the no-more-moves check, since putting cards back doesn't change the layout.
        cardDropedFromHand(false);
    }

    /***************************************************************************/
    public void victory()
    {
        // The window shows 0.5 s after the last flying card lands; Update's eGAME_DONE branch does
        // the countdown.
        m_waitToShowVictoryWindow = 0.5f;
        m_mode = cEnums.eGAME_MODE.eGAME_DONE;
        // The timer stops at the win, so the time shown and stored doesn't include the window
        // delay.
        GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().m_isPaused = true;
    }

    /***************************************************************************/
    private void showVictoryWindow()
    {
        // Both clips start at the same moment.
        AudioSource.PlayClipAtPoint(m_sndVictory, Vector3.zero);
        AudioSource.PlayClipAtPoint(m_sndApplo, Vector3.zero);

        Debug.Log("VICTORY! " + cGlobal.m_rulesFilename);

        // Best times are stored by rules file name; a lower time replaces the stored one.
        float curTime = GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime;
        float bestTime = cGlobal.m_bestTimes[cGlobal.m_rulesFilename];

        if (curTime < bestTime)
        {
            cGlobal.m_bestTimes[cGlobal.m_rulesFilename] = curTime;
        }

        // Read again so the label shows the updated best, which equals curTime after a new record.
        bestTime = cGlobal.m_bestTimes[cGlobal.m_rulesFilename];

        m_victoryWindow.SetActive(true);

        // Random.Range with ints leaves out the upper bound, so one of t_vin1 to t_vin3 is shown.
        m_victoryWindow.transform.FindChild("tittle").FindChild("t_vin" + Random.Range(1, 4)).gameObject.SetActive(true);
        m_victoryWindow.transform.FindChild("Win").FindChild("Time").FindChild("Timer").GetComponent<UILabel>().text = cTimer.getTimeString(curTime);
        m_victoryWindow.transform.FindChild("Win").FindChild("BestTime").FindChild("Timer").GetComponent<UILabel>().text = cTimer.getTimeString(bestTime);
    }

    /***************************************************************************/
    private void onSelectGameType(string typeName)
    {
        // The chosen type replaces the rules name that startGame uses.
        cGlobal.m_rulesFilename = typeName;

        m_typeWindow.SetActive(false);

        startGame();
    }

    /***************************************************************************/
    private void onUndo()
    {
        // No undo while cards are flying, so undo never runs on a half-finished move.
        if (m_flyingCards.Count > 0)
            return;

        if (m_mode == cEnums.eGAME_MODE.eGAME)
        {
            // Undoes one group and hides the no-more-moves window, since the layout has changed.
            m_undoManager.undo(cEnums.eFLYING_CARD_MODE.NONE);

            if (m_noMoreMovesWindow.activeSelf)
                m_noMoreMovesWindow.SetActive(false);

            AudioSource.PlayClipAtPoint(m_sndUndo, Vector3.zero);
        }
    }

    /***************************************************************************/
    public void onUndoAll()
    {
        // Same checks as onUndo: nothing flying and mode eGAME.
        if (m_flyingCards.Count > 0)
            return;

        if (m_mode == cEnums.eGAME_MODE.eGAME)
        {
            // Goes back to the first recorded step; the first deal was not recorded, so it stays.
            m_undoManager.undoAll();

            if (m_noMoreMovesWindow.activeSelf)
                m_noMoreMovesWindow.SetActive(false);

            AudioSource.PlayClipAtPoint(m_sndUndo, Vector3.zero);
        }
    }

    /***************************************************************************/
    System.Collections.IEnumerator onMainMenu()
    {
        // The fade covers the screen during the one-second wait before the scene changes.
        m_fade.SetActive(true);

        if (m_noMoreMovesWindow.activeSelf)
            m_noMoreMovesWindow.SetActive(false);

        // Analytics are sent after the wait, just before the menu loads.
        yield return new WaitForSeconds(1.0f);

        analyticSendTime();

        // Loading the scene destroys this object and ends the coroutine.
        Application.LoadLevel("MainMenu");
    }

    /***************************************************************************/
    System.Collections.IEnumerator onRestart()
    {
        // A restart keeps the same deal and undoes every move in this scene.
        m_fade.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        analyticSendTime();

        // onUndoAll does nothing while cards fly or outside eGAME; then only the timer is reset.
        onUndoAll();
        // The timer starts again from zero for the replay.
        GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime = 0;

        // The fade is hidden again because the scene isn't reloaded.
        m_fade.SetActive(false);        
    }

    /***************************************************************************/
    System.Collections.IEnumerator onStartNewGame()
    {
        // Reloading "Game" runs Start again, which makes a new deal.
        m_fade.SetActive(true);

        // Unlike the other two coroutines, the time is sent before the wait.
        analyticSendTime();

        yield return new WaitForSeconds(1.0f);

        // Static state such as the flying queue and click delay is reset in Start after the
        // reload.
        Application.LoadLevel("Game");
    }

    /***************************************************************************/
    //начинаем новую игру по rulesFilename
    private void startGame()
    {
        // New undo history and game data each game. The first deal below passes no undo manager,
        // so it can't be undone.
        m_undoManager = new cUndoManager();

        // Piles, deck contents, deal settings and help text all come from the rules named by
        // m_rulesFilename.
        m_gameData = new cGameData(cGlobal.m_rulesFilename);

        //создаем все виды колод, тейблов и прилегающих к ним view
        {
            // Each pile gets a prefab under m_gameField and a cCardRootView that links it to its
            // root, which is how clicks find the pile.
            GameObject prefab = null;

            // Named "Deck" because replaceDeckRootObjectWhenDealsEnds finds it by that name.
            prefab = Instantiate(Resources.Load("Deck") as GameObject) as GameObject;
            prefab.transform.parent = m_gameField;
            prefab.name = "Deck";
            prefab.AddComponent<cCardRootView>().m_root = m_gameData.m_deck;

            // Each foundation gets a view named after its index.
            foreach (cCardRoots foundation in m_gameData.m_foundations)
            {
                prefab = Instantiate(Resources.Load("Foundation") as GameObject) as GameObject;
                prefab.transform.parent = m_gameField;
                prefab.name = "Foundation_" + foundation.m_rootIndex;
                prefab.AddComponent<cCardRootView>().m_root = foundation;

                // In auto-move games only the first foundation gets a view;
                // autoMoveCardsToFoundation also always uses foundations[0].
                if (m_gameData.m_isAutoMoveCardsToFoundation)
                    break; // если автомувинг то в фондейшне все равно нечего делать
            }

            foreach (cCardRoots tableau in m_gameData.m_tableaus)
            {
                prefab = Instantiate(Resources.Load("Tableau") as GameObject) as GameObject;
                prefab.transform.parent = m_gameField;
                prefab.name = "Tableau_" + tableau.m_rootIndex;
                prefab.AddComponent<cCardRootView>().m_root = tableau;

                // Hidden tableau views are made inactive, so their objects take no raycast hits.
                if (m_gameData.m_isHideTableau)
                    prefab.SetActive(false);
            }

            // Each free cell gets its own view.
            foreach (cCardRoots freecell in m_gameData.m_freecells)
            {
                prefab = Instantiate(Resources.Load("FreeCell") as GameObject) as GameObject;
                prefab.transform.parent = m_gameField;
                prefab.name = "FreeCell_" + freecell.m_rootIndex;
                prefab.AddComponent<cCardRootView>().m_root = freecell;
            }
        }

        // The whole deck goes into m_deck first and is drawn, then the tableaus are dealt from it.
        List<cCard> deck = m_gameData.createDeck();

        foreach (cCard card in deck)
        {
            m_gameData.m_deck.addCard(card);
            card.render(true);
        }

        // One entry per tableau in each array, both read from that tableau's settings.
        int[] fromIndex = new int[m_gameData.m_tableaus.Count];
        int[] num = new int[m_gameData.m_tableaus.Count];

        for (int i = 0; i < m_gameData.m_tableaus.Count; i++)
        {
            // fromIndex gets the tableau's face-down count and num its face-up count.
            fromIndex[i] = m_gameData.m_tableaus[i].m_numCloseCardsOnTableau;
            num[i] = m_gameData.m_tableaus[i].m_numOpenCardsOnTableau;
        }

        //метод автоматически распределяет колоду по тейблам
        cCardRoots.moveCardsFromOneSourceToManyTargets(m_gameData.m_deck, m_gameData.m_tableaus, fromIndex, num, null);

        // The help window shows the game name, then the help text.
        m_helpWindow.transform.FindChild("Label").GetComponent<UILabel>().text = m_gameData.m_gameName + "\n" + m_gameData.m_helpText;
        // Update switches to eGAME and starts the timer once the deal's flying cards have all
        // landed.
        m_mode = cEnums.eGAME_MODE.eSTART_DEAL;
    }

    /***************************************************************************/
    // ЗАВОД АНАЛИТИКИ
    /***************************************************************************/
    public static void analyticSendTime()
    {
        // Nothing is sent when analytics are turned off.
        if (!cGlobal.m_isAnaliticOn)
            return;
        
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The cast drops the fraction, so 83.9 seconds is sent as 83.
        data["time_in_seconds"] = (int)GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime;

        string eventName = cGlobal.m_rulesFilename;
        Debug.Log("UNITY ANALYTICS: Event " + eventName + " Time: " + data["time_in_seconds"]);
        // The rules file name is the event name, so each game type gets its own event.
        UnityAnalytics.CustomEvent(eventName, data);
    }
}
