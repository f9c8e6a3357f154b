/*
 * Lets the player pick an upgrade card for one active-upgrade slot, paging through the cards of
 * the face chosen in the tabbed menu four at a time. Start groups every card from the data factory
 * by face, RefreshDeck maps the current page onto the four slot widgets, and Update reads input in
 * the MAIN state to move the cursor across slots and pages. Show must run first: it records the
 * target slot and the card already in it, which OnClick_Assign later uses to show a warning or to
 * write the choice into GlobalData.ActiveUpgrades. The details panel and the warning dialog each
 * hold Update in its own state until they close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanelAnimator))]
public class UpgradeCardsDeck : MonoBehaviour
{
    const int CARDS_PER_PAGE = 4;

    [SerializeField]
    private Button buttonNext;
    [SerializeField]
    private Button buttonPrevious;
    [SerializeField]
    private Text textPage;

    [SerializeField]
    private Transform cursor;
    [SerializeField]
    private UIPanelAnimator panel;

    /// <summary>
    /// Indexed by on-page position 0 to 3; every lookup assumes at least CARDS_PER_PAGE entries.
    /// </summary>
    [SerializeField]
    private List<UpgradeCard> cardSlots;

    [SerializeField]
    private UITabbedMenu tabbedMenu;

    [SerializeField]
    private Transform panelLocked;
    [SerializeField]
    private Transform panelSelect;
    [SerializeField]
    private UpgradeCardDetails cardDetails;

    /// <summary>
    /// One list per face, indexed by the face value cast to int, so face values must fall in 0 to
    /// 6.
    /// </summary>
    private List<UpgradeCardData>[] upgradeCards = new List<UpgradeCardData>[7];
    /// <summary>
    /// Id held by the target slot when Show ran; it is passed with the chosen face to
    /// IsUpgradeFaceExist.
    /// </summary>
    private UpgradeCardData.CARD_ID forReplacement;

    /// <summary>
    /// MAIN reads input, SUB waits for the card details panel to close, WARNING waits for the
    /// dialog to close.
    /// </summary>
    enum STATES
    {
        MAIN,
        SUB,
        WARNING
    }
    
    STATES state = STATES.MAIN;

    /// <summary>
    /// Earliest Time.time at which MAIN accepts the next input; this rate-limits held axes.
    /// </summary>
    float inputTime = 0;
    
    /// <summary>
    /// Position on the current page (0 to 3); the card's index in its face list is activeSlotIndex
    /// + CARDS_PER_PAGE * page.
    /// </summary>
    int activeSlotIndex = 0;
    int activeFaceIndex = 0;
    /// <summary>
    /// Number of filled slots on the current page, set by RefreshDeck; positions at or past it hold
    /// no card.
    /// </summary>
    int activeSlots = 0;
    int page = 0;
    int pageCount = 0;

    /// <summary>
    /// Index into GlobalData.ActiveUpgrades that an assignment writes to, set by Show.
    /// </summary>
    int upgradeSlot = 0;

    void Start()
    {
        // Buckets must exist before the loop below adds to them.
        for (int catIndex = 0; catIndex < 7; catIndex++)
        {
            upgradeCards[catIndex] = new List<UpgradeCardData>();
        }

        foreach (var item in Grid.dataFactory.upgradeCardsList)
        {
            if (item != null)
            {
                upgradeCards[(int)item.face].Add(item);
            }
        }

        RefreshDeck();
    }

    void Update()
    {
        switch (state)
        {
            case STATES.MAIN:
                if (Time.time >= inputTime)
                {
                    bool updateCursor = false;
                    // Each handled input pushes the next accepted input one INPUT_INTERVAL later.
                    inputTime = Time.time + GameConstants.INPUT_INTERVAL;

                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        // Hide is scheduled through Invoke rather than called directly.
                        Invoke("Hide", 0);
                    }
                    else if (GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT))
                    {
                        // Submit on a locked card opens its details instead of assigning it.
                        if (cardSlots[activeSlotIndex].IsLocked)
                        {
                            OnClick_CardDetails();
                        }
                        else
                        {
                            OnClick_Assign();
                        }
                    }
                    else if (GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_X))
                    {
                        if (!cardSlots[activeSlotIndex].IsLocked)
                        {
                            OnClick_CardDetails();
                        }
                    }
                    else if (GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI) <= -1)
                    {
                        // Left from position 0 on page 0 stays put; on a later page it moves to
                        // the last slot of the previous page.
                        activeSlotIndex--;

                        if(activeSlotIndex < 0)
                        {
                            if (page == 0)
                            {
                                activeSlotIndex = 0;
                            }
                            else
                            {
                                // False keeps RefreshDeck from resetting activeSlotIndex, which
                                // the next line needs to still be -1.
                                PreviousPage(false);
                                // After stepping back a page, the index is -1, so adding 4 lands
                                // on the last slot of that page.
                                activeSlotIndex += CARDS_PER_PAGE;
                            }
                        }

                        updateCursor = true;
                    }
                    else if (GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI) >= 1)
                    {
                        // Right past the last filled slot turns the page only when this page is
                        // full and more cards follow. With 6 cards on page 0, position 3 becomes
                        // 4, 4 + 0 < 6, so page 1 opens at slot 0; on page 1 (2 cards) position 1
                        // becomes 2, which is below 4, so it drops back to 1.
                        activeSlotIndex++;

                        if (activeSlotIndex >= activeSlots) 
                        {
                            if (activeSlotIndex >= CARDS_PER_PAGE && activeSlotIndex + (CARDS_PER_PAGE * page) < upgradeCards[activeFaceIndex].Count)
                            {
                                activeSlotIndex = 0;
                                NextPage(false);
                            }
                            else
                            {
                                activeSlotIndex--;
                            }
                        }

                        updateCursor = true;
                    }
                    else
                    {
                        // With no input, no delay is added, so the next frame is checked at once.
                        inputTime = Time.time;
                    }

                    if (updateCursor)
                    {
                        UpdateCursor();
                    }
                }
                break;
            case STATES.SUB:
                // The details panel deactivating is the signal that it closed.
                if (!cardDetails.gameObject.activeInHierarchy)
                {
                    state = STATES.MAIN;
                    // False keeps the cursor on the same slot the details were opened from.
                    RefreshDeck(false);

                    // Re-read the lock flag after RefreshDeck has reassigned the slot data.
                    panelLocked.gameObject.SetActive(cardSlots[activeSlotIndex].IsLocked);
                    panelSelect.gameObject.SetActive(!cardSlots[activeSlotIndex].IsLocked);
                }
                break;
            case STATES.WARNING:
                // Only a CLOSE result from the dialog returns control to the deck.
                if (Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
                {
                    Grid.dialogBox.Hide();
                    state = STATES.MAIN;
                }
                break;
        }
    }

    public void PreviousPage(bool updateCursor)
    {
        // Only the lower bound takes effect when stepping back from a valid page.
        page = Mathf.Clamp(page - 1, 0, pageCount);
        RefreshDeck(updateCursor);
    }

    public void NextPage(bool updateCursor)
    {
        // Keeps the page at or below the last page, pageCount - 1.
        page = Mathf.Clamp(page + 1, 0, pageCount-1);
        RefreshDeck(updateCursor);
    }

    void OnEnable()
    {
        // TabSelected is static, so the handler is attached only while this object is enabled and
        // removed in OnDisable.
        UITabbedMenu.TabSelected += SwitchFace;
    }

    void OnDisable()
    {
        UITabbedMenu.TabSelected -= SwitchFace;
    }

    public void SwitchFace(int index)
    {
        Debug.Log("Switched type");
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
        activeFaceIndex = index;
        // A new face always starts on its first page with the cursor reset.
        page = 0;
        RefreshDeck();
    }

    void RefreshDeck(bool updateCursor = true)
    {
        int count = upgradeCards[activeFaceIndex].Count;
        // Rounds up so a partial last page counts: 9 cards give 3 pages.
        pageCount = Mathf.CeilToInt((float)count / (float)(CARDS_PER_PAGE));

        textPage.text = "Page " + (page + 1) + "/" + pageCount;
        // Next is shown only when a later page exists; Previous only past page 0.
        buttonNext.gameObject.SetActive(pageCount > 1 && (page+1) < pageCount);
        buttonPrevious.gameObject.SetActive(page > 0);

        // Ends as the last filled position; the increment below turns it into a count. With 9
        // cards on page 2, only slot 0 is filled (card 8), giving 1.
        activeSlots = -1;
        for (int slotIndex = 0; slotIndex < CARDS_PER_PAGE; slotIndex++)
        {
            int cardIndex = slotIndex + (CARDS_PER_PAGE * page);
            if (cardIndex >= count)
            {
                // Slots past the end of the face's list are disabled rather than left with old
                // data.
                cardSlots[slotIndex].Disable();
            }
            else
            {
                var card = upgradeCards[activeFaceIndex][cardIndex];
                cardSlots[slotIndex].AssignCardData(card);
                activeSlots = slotIndex;
            }
        }

        // A page with no cards leaves -1 here, so the increment gives 0.
        activeSlots++;

        if (updateCursor)
        {
            activeSlotIndex = 0;
            UpdateCursor();
        }
    }

    private void UpdateCursor()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
        // Parenting the cursor to the slot and resetting local position and scale centres it on
        // that slot at the slot's scale.
        cursor.SetParent(cardSlots[activeSlotIndex].transform);
        cursor.localPosition = Vector3.zero;
        cursor.localScale = Vector3.one;

        // Exactly one of the two panels is shown, matching the selected card's lock state.
        panelLocked.gameObject.SetActive(cardSlots[activeSlotIndex].IsLocked);
        panelSelect.gameObject.SetActive(!cardSlots[activeSlotIndex].IsLocked);
    }

    public void OnClick_CardSlot(int index)
    {
        // Clicks on slots that hold no card on this page are ignored.
        if(index + (CARDS_PER_PAGE * page) < upgradeCards[activeFaceIndex].Count)
        {
            activeSlotIndex = index;
            UpdateCursor();
        }
    }

    public void OnClick_CardDetails()
    {
        // A face with no cards leaves the cursor on an empty slot.
        if (activeSlotIndex >= activeSlots)
        {
            return;
        }

        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
        // The card comes from its absolute index in the face list, not the on-page position.
        cardDetails.Initialize(upgradeCards[activeFaceIndex][activeSlotIndex + (CARDS_PER_PAGE * page)]);
        state = STATES.SUB;
        // Assigning from the details panel goes through the same OnClick_Assign path, including
        // the duplicate-face check.
        cardDetails.AssignCard = OnClick_Assign;
        cardDetails.Show();
    }

    public void OnClick_Assign()
    {
        if (activeSlotIndex >= activeSlots)
        {
            return;
        }

        // A true result shows a warning and leaves the slot unchanged; the deck stays open in
        // WARNING.
        if (GlobalData.ActiveUpgrades.IsUpgradeFaceExist(upgradeCards[activeFaceIndex][activeSlotIndex + (CARDS_PER_PAGE * page)].face, forReplacement))
        {
            state = STATES.WARNING;
            SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
            Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE, "ID_WARNING", "ID_CARD_FACE_ASSIGNED");
        }
        else
        {
            UpgradeCardData.CARD_ID upgradeId = upgradeCards[activeFaceIndex][activeSlotIndex + (CARDS_PER_PAGE * page)].id;
            // Writes to the slot recorded by Show.
            GlobalData.ActiveUpgrades.AssignUpgrade(upgradeSlot, upgradeId);
            SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
            // The panel hides 0.35 s after the assignment.
            Invoke("Hide", 0.35f);
        }
    }

    public void Show(int slot)
    {
        upgradeSlot = slot;
        // Read here, before any assignment, so it holds the card being replaced.
        forReplacement = GlobalData.ActiveUpgrades.GetUpgradeId(upgradeSlot);
        GetComponent<UIPanelAnimator>().Show();
    }

    public void Hide()
    {
        // UpgradesMenu's SUB state waits for this object to become inactive before refreshing.
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        GetComponent<UIPanelAnimator>().Hide();
    }
}
