/*
 * Shows the five active-upgrade slots, lets the player move a wrapping cursor across them, remove
 * a card with the gamepad X button, or open the card deck to fill an empty slot. Each image's
 * active state records whether its slot holds a card, and the cursor, options panel and remove
 * action all read that flag. When the deck closes the slots are refreshed, and hiding the menu
 * applies the upgrades and stores the save data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIPanelAnimator))]
public class UpgradesMenu : MonoBehaviour
{
    /// <summary>
    /// Five images, one per GlobalData.ActiveUpgrades slot; an inactive image marks an empty slot.
    /// </summary>
    [SerializeField]
    private List<Image> activeUpgradesList;

    [SerializeField]
    private Transform cursor;
    [SerializeField]
    private UIPanelAnimator panel;

    [SerializeField]
    private UpgradeCardsDeck upgradeCardsDeck;

    [SerializeField]
    private GameObject optionsPanel;

    enum STATES
    {
        MAIN,
        SUB,
        WARNING
    }

	STATES state = STATES.MAIN;

    float inputTime = 0;

    int activeSlotIndex = 0;

    void Start ()
    {
        
	}

    /// <summary>
    /// Resets cursor and state every time the menu becomes active, so it always opens on slot 0.
    /// </summary>
    void OnEnable()
    {
        inputTime = 0;
        activeSlotIndex = 0;
        state = STATES.MAIN;
        RefreshDeck();
    }

    void Update ()
    {
        switch (state)
        {
            case STATES.MAIN:
                if (Time.time >= inputTime)
                {
                    bool updateCursor = false;
                    // Each handled input delays the next accepted input by INPUT_INTERVAL.
                    inputTime = Time.time + GameConstants.INPUT_INTERVAL;
                    
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        Invoke("Hide", 0);
                    }
                    else if (GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT))
                    {
                        // Submit only opens the deck for an empty slot; on a filled slot it just
                        // moves the cursor there.
                        OnClick_UpgradeSlot(activeSlotIndex);
                    }
                    else if (GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_X))
                    {
                        OnClick_RemoveUpgrade();
                    }
                    else if (GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI) <= -1)
                    {
                        // The cursor wraps: left from slot 0 goes to slot 4, and right from slot 4
                        // goes to slot 0.
                        activeSlotIndex--;

                        if (activeSlotIndex < 0)
                        {
                            activeSlotIndex = 4;
                        }

                        updateCursor = true;
                    }
                    else if (GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI) >= 1)
                    {
                        activeSlotIndex++;

                        if(activeSlotIndex > 4)
                        {
                            activeSlotIndex = 0;
                        }

                        updateCursor = true;
                    }
                    else
                    {
                        // No input adds no delay, so the next frame is read at once.
                        inputTime = Time.time;
                    }

                    if (updateCursor)
                    {
                        UpdateCursor();
                    }
                }
                break;
            case STATES.SUB:
                // The deck deactivating means it closed; the refresh picks up any card it
                // assigned.
                if(!upgradeCardsDeck.gameObject.activeInHierarchy)
                {
                    state = STATES.MAIN;
                    RefreshDeck();
                }
                break;
            case STATES.WARNING:
                // Only a CLOSE result from the dialog returns to MAIN.
                if (Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
                {
                    Grid.dialogBox.Hide();
                    state = STATES.MAIN;
                }
                break;
        }
	}

    private void RefreshDeck()
    {
        for (int slotIndex = 0; slotIndex < 5; slotIndex++)
        {
            // An empty slot hides its image; a filled one shows the card image found by id.
            if (GlobalData.ActiveUpgrades.GetUpgradeId(slotIndex) == UpgradeCardData.CARD_ID.NONE)
            {
                activeUpgradesList[slotIndex].gameObject.SetActive(false);
            }
            else
            {
                activeUpgradesList[slotIndex].sprite = Grid.dataFactory.FindUpgradeCardbyId(GlobalData.ActiveUpgrades.GetUpgradeId(slotIndex)).cardImage;
                activeUpgradesList[slotIndex].gameObject.SetActive(true);
            }
        }

        // Called last so the options panel reflects the refreshed slot states.
        UpdateCursor();
    }


    private void UpdateCursor()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
        // The cursor goes on the image's parent, because a child of an inactive image would be
        // hidden with it.
        cursor.SetParent(activeUpgradesList[activeSlotIndex].transform.parent);
        cursor.localPosition = Vector3.zero;
        cursor.localScale = Vector3.one;

        // The options panel appears only when the selected slot holds a card.
        optionsPanel.SetActive(activeUpgradesList[activeSlotIndex].gameObject.activeInHierarchy);
    }

    public void OnClick_RemoveUpgrade()
    {
        if (activeUpgradesList[activeSlotIndex].gameObject.activeInHierarchy)
        {
            // Clearing writes NONE into the slot; RefreshDeck then hides its image and the options
            // panel.
            GlobalData.ActiveUpgrades.AssignUpgrade(activeSlotIndex, UpgradeCardData.CARD_ID.NONE);
            SoundManager.PlaySfx(SoundManager.SfxIndex.PUFF, 0.5f);
			RefreshDeck();
        }
    }

    public void OnClick_UpgradeSlot(int index)
    {
        activeSlotIndex = index;
        UpdateCursor();

        if (!activeUpgradesList[activeSlotIndex].gameObject.activeInHierarchy)
        {
            OnClick_ChangeUpgrade();
        }
    }

    public void OnClick_ChangeUpgrade()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
        // SUB makes Update wait for the deck to close before refreshing.
        state = STATES.SUB;
        upgradeCardsDeck.Show(activeSlotIndex);
    }

    public void Show()
    {
        GetComponent<UIPanelAnimator>().Show();
    }

    public void Hide()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        GetComponent<UIPanelAnimator>().Hide();

        // Changes made in this menu are applied and stored only when it hides.
        GlobalData.ActiveUpgrades.ApplyUpgrades();
        GlobalData.StoreToSaveData();
    }
}
