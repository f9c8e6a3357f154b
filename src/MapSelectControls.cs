/*
 * Runs a map selection panel: it cycles through map thumbnails, shows the chosen map's records and
 * stats, and handles confirming or unlocking a map through the shared dialog box. OnEnable starts
 * from the globally selected map id, and LoadMapDetails fills the text fields. Each frame, Update
 * slides the content strip toward the current index and polls the dialog box for an answer. An
 * unlocked map goes through ConfirmChangeMap, which may ask before resetting progress; ChangeMap
 * then stores the choice, blocks further input and closes the panel after a delay. The dialogType
 * field records which question is open, so Update knows what the answer applies to.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanelAnimator))]
public class MapSelectControls : MonoBehaviour
{
    /// <summary>
    /// Used as a Lerp fraction applied once per frame, not as a duration in seconds.
    /// </summary>
    const float SCROLL_TIME = 0.2f;

    [SerializeField] RectTransform contentContainer;
    [SerializeField] Text mapName;
    [SerializeField] LocalizedText selectButtonTextPC;
    [SerializeField] LocalizedText selectButtonTextGamepad;
    [SerializeField] Text offensiveSpawnChance;
    [SerializeField] Text offensiveSpawnChanceModifier;
    [SerializeField] Text defensiveSpawnChance;
    [SerializeField] Text defensiveSpawnChanceModifier;

    public enum DIALOG_TYPE
    {
        UNLOCK_MAP = 0,
        CHANGE_MAP,
        INFO
    }

    public List<MapThumbnail> mapThumbnailList;
    public ScrollRect scroll;
    /// <summary>
    /// Index into mapThumbnailList; the previous and next handlers keep it within 0 to mapCount -
    /// 1.
    /// </summary>
    public int selectionIndex;
    /// <summary>
    /// Read by Update while the horizontal UI axis is held, to pull the strip toward the
    /// highlighted item.
    /// </summary>
    public int highlightIndex;
    public List<Image> difficultyIcons;
    public Image crown;
    public Text bestScore;
    public Text bestWave;
    public LocalizedText description;
    public Text maxWaves;

    /// <summary>
    /// Set just before each ShowDialog call so that Update can route the dialog's answer to the
    /// right action.
    /// </summary>
    DIALOG_TYPE dialogType;
    float horizontalAxisTimer;
    List<RectTransform> mapRectList;
    CanvasGroup myCanvas;
    MapThumbnail selectedMap;
    UIPanelAnimator panel;

    /// <summary>
    /// Previous and next wrap over the first mapCount entries of mapThumbnailList, not over the
    /// list's full length.
    /// </summary>
    int mapCount;


    public bool IsDone { get; set; }

    void Awake()
    {
        panel = GetComponent<UIPanelAnimator>();
        mapRectList = new List<RectTransform>();
        foreach (MapThumbnail mt in mapThumbnailList)
        {
            mapRectList.Add(mt.GetComponent<RectTransform>());
        }
        mapCount = 3;
    }

    void OnEnable()
    {
        myCanvas = GetComponent<CanvasGroup>();

        // The map id is used directly as a list index, so mapThumbnailList must be ordered by
        // MAP_ID value for the right thumbnail to load.
        selectionIndex = (int)GlobalData.GetSelectedMapId();
        myCanvas.blocksRaycasts = true;
        SetThumbnailNavigation(true);
        Invoke("SelectInitialButton", 0.25f);
        LoadMapDetails(mapThumbnailList[selectionIndex]);
    }

    // Event handlers and navigation controls -------------------------------
    public void OnClick_NextMap()
    {
        // Example with mapCount 3: index 2 becomes 3, which wraps back to 0.
        selectionIndex++;
        if (selectionIndex >= mapCount)
        {
            selectionIndex = 0;
        }
        LoadMapDetails(mapThumbnailList[selectionIndex]);
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    public void OnClick_PrevMap()
    {
        // Example with mapCount 3: index 0 becomes -1, which wraps to 2.
        selectionIndex--;
        if (selectionIndex < 0)
        {
            selectionIndex = mapCount - 1;
        }
        LoadMapDetails(mapThumbnailList[selectionIndex]);
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    public void OnClick_ConfirmMap()
    {
        MapThumbnail selectedMap = mapThumbnailList[selectionIndex];
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

        // A locked map opens a yes/no unlock question instead; Update handles the answer under
        // UNLOCK_MAP.
        if (!selectedMap.IsLocked)
        { 
            ConfirmChangeMap();
        }
        else
        {
            dialogType = DIALOG_TYPE.UNLOCK_MAP;
            Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_YES_NO, "ID_CONFIRM", "ID_UNLOCK_MAP", myCanvas);
        }
    }

    void SetThumbnailNavigation(bool val)
    {
        foreach (MapThumbnail mt in mapThumbnailList)
        {
            mt.SetNavigation(val);
            mt.parentCanvas = myCanvas;
        }
    }

    void SelectInitialButton()
    {
    }
    public void CenterToItem(int index)
    {
        // The target x is -330 times the index, so index 2 gives -660; items are assumed to sit
        // 330 units apart.
        Vector3 destinationPos = new Vector3(330 * -index, contentContainer.anchoredPosition.y);
        if (!contentContainer.anchoredPosition.Equals(destinationPos))
        {
            // Moves 20% of the remaining gap each frame. Going from 0 toward -660, the first frame
            // lands at -132 and later steps shrink. Speed therefore depends on frame rate.
            contentContainer.anchoredPosition = Vector3.Lerp(contentContainer.anchoredPosition, destinationPos, SCROLL_TIME);
        }
    }
    void Update()
    {
        // Once a close is scheduled, all scrolling, input and dialog handling stops until the
        // panel hides.
        if (!IsInvoking("OnClick_Close"))
        {
            if (Grid.dialogBox.IsVisible == false)
            {
                CenterToItem(selectionIndex);
                if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                {
                    Invoke("OnClick_Close", 0); // slight delay to let other key handling script prioritize key input
                }

                // While the axis is held, the strip is lerped a second time in the same frame,
                // toward highlightIndex.
                if (GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI) != 0)
                {
                    CenterToItem(highlightIndex);
                }

            }
            else
            {
                // NONE means the dialog has no answer yet; any other value hides the dialog before
                // the answer is acted on below.
                UIDialogBox.VALUE v = Grid.dialogBox.GetValue(true);
                if (v != UIDialogBox.VALUE.NONE)
                {
                    Grid.dialogBox.Hide();
                }

                // Only yes/no dialogs reach the switch. The TYPE_CLOSE "not enough funds" dialog
                // is just hidden when answered.
                if (Grid.dialogBox.GetDialogType() == UIDialogBox.TYPE.TYPE_YES_NO)
                {
                    switch(dialogType)
                    {
                        case DIALOG_TYPE.UNLOCK_MAP :
                            if (v == UIDialogBox.VALUE.POSITIVE)
                            {
                                //Check if player has enough funds.
                                if (GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GOLD) >= MapTable.GetUnlockCoins(mapThumbnailList[selectionIndex].mapId) &&
                                    GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GEM) >= MapTable.GetUnlockGems(mapThumbnailList[selectionIndex].mapId) &&
                                    GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.MAP_BADGE) >= MapTable.GetUnlockBadge(mapThumbnailList[selectionIndex].mapId))
                                {
                                    // The unlock goes ahead only if all three currencies meet the
                                    // map's costs; the same three costs are then deducted.
                                    Debug.Log("Map unlocked!");
                                    SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
									SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL);
                                    GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GOLD, MapTable.GetUnlockCoins(mapThumbnailList[selectionIndex].mapId));
                                    GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GEM, MapTable.GetUnlockGems(mapThumbnailList[selectionIndex].mapId));
                                    GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.MAP_BADGE, MapTable.GetUnlockBadge(mapThumbnailList[selectionIndex].mapId));
                                    // Unlocking clears the thumbnail's lock. The button label
                                    // switches to confirm, so the next confirm press goes to
                                    // ConfirmChangeMap.
                                    mapThumbnailList[selectionIndex].Unlock();
                                    mapThumbnailList[selectionIndex].IsSelected = false;
                                    selectButtonTextPC.UpdateText("ID_CONFIRM");
                                    selectButtonTextGamepad.UpdateText("ID_CONFIRM");
                                    // Saves after both the deduction and the unlock, so the two
                                    // persist together.
                                    GlobalData.StoreToSaveData();

                                }
                                else
                                {
                                    Debug.Log("Not enough funds!");
                                    // Switching to INFO means that when the follow-up close dialog
                                    // is answered, no case below matches.
                                    dialogType = DIALOG_TYPE.INFO;
                                    Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE, "ID_WARNING", "ID_NOT_ENOUGH_FUNDS", myCanvas);
                                    mapThumbnailList[selectionIndex].IsSelected = false;
                                }
                            }
                            else if (v == UIDialogBox.VALUE.NEGATIVE)
                            {
                                mapThumbnailList[selectionIndex].IsSelected = false;
                            }
                            break;
                        case DIALOG_TYPE.CHANGE_MAP :
                            if (v == UIDialogBox.VALUE.POSITIVE)
                            {
                                ChangeMap(true);
                            }
                            else if (v == UIDialogBox.VALUE.NEGATIVE)
                            {
                                mapThumbnailList[selectionIndex].IsSelected = false;
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Best records are looked up by mt.value, while name, description, difficulty and spawn data
    /// come from mt.mapId. A stored zero shows as N/A.
    /// </summary>
    void LoadMapDetails(MapThumbnail mt)
    {
        int selection = mt.value;
        long bs = GlobalData.MapInfo.GetBestScore(selection);
        int bw = GlobalData.MapInfo.GetBestWave(selection);
        if (bs == 0)
        {
            bestScore.text = "N/A";
        }
        else
        {
            bestScore.text = bs.ToString();
        }

        if (bw == 0)
        {
            bestWave.text = "N/A";
        }
        else
        {
            bestWave.text = bw.ToString();
        }
        if (mt.IsLocked)
        {
            selectButtonTextPC.UpdateText("ID_UNLOCK");
            selectButtonTextGamepad.UpdateText("ID_UNLOCK");
        }
        else
        {
            selectButtonTextPC.UpdateText("ID_CONFIRM");
            selectButtonTextGamepad.UpdateText("ID_CONFIRM");
        }

        mapName.text = MapTable.GetName(mt.mapId);
        description.UpdateText(MapTable.GetDescription(mt.mapId));

        int difficulty = MapTable.GetDifficulty(mt.mapId);

        // Each of the three icons shows when difficulty reaches its position, so difficulty 2
        // shows the first two. Values above 3 show all three, and the list needs at least three
        // entries.
        if (difficulty >= 1)
            difficultyIcons[0].gameObject.SetActive(true);
        else
            difficultyIcons[0].gameObject.SetActive(false);

        if (difficulty >= 2)
            difficultyIcons[1].gameObject.SetActive(true);
        else
            difficultyIcons[1].gameObject.SetActive(false);

        if (difficulty >= 3)
            difficultyIcons[2].gameObject.SetActive(true);
        else
            difficultyIcons[2].gameObject.SetActive(false);

        int redSpawnChanceModifier = 0;
        int blueSpawnChanceModifier = 0;
        
        // The plain upgrade is checked first, so if both it and the plus version are active the
        // modifier is 10, not 20.
        if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RED_SPAWN_UP))
            redSpawnChanceModifier = 10;
        else if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RED_SPAWN_UP_PLUS))
            redSpawnChanceModifier = 20;

        if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.BLUE_SPAWN_UP))
            blueSpawnChanceModifier = 10;
        else if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.BLUE_SPAWN_UP_PLUS))
            blueSpawnChanceModifier = 20;
        
        // Example: a base of 95 plus 10 clamps to 100%, while the modifier text below still reads
        // (+10).
        offensiveSpawnChance.text = Mathf.Clamp(MapTable.GetOffensiveSpawnChance(mt.mapId) + redSpawnChanceModifier,0,100) + "%";
        defensiveSpawnChance.text = Mathf.Clamp(MapTable.GetDefensiveSpawnChance(mt.mapId) + blueSpawnChanceModifier, 0, 100) + "%";
        offensiveSpawnChanceModifier.text = "(+" + redSpawnChanceModifier + ")";
        defensiveSpawnChanceModifier.text = "(+" + blueSpawnChanceModifier + ")";
        maxWaves.text = MapTable.GetMaxWave(mt.mapId).ToString();
    }

    void ConfirmChangeMap()
    {
        // A reset prompt appears only when switching to a different map while the score is above
        // zero. Reselecting the current map, or having a score of 0, goes straight to
        // ChangeMap(false).
        if (mapThumbnailList[selectionIndex].mapId != GlobalData.GetSelectedMapId())
        {
            //Ask before resetting player stats if selection is another map
            if (GlobalData.PlayerStats.score > 0)
            {
                dialogType = DIALOG_TYPE.CHANGE_MAP;
                Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_YES_NO, "ID_CONFIRM", "ID_RESET_PROGRESS", myCanvas);
            }
            else
            {
                ChangeMap(false);
            }
        }
        else
        {
            ChangeMap(false);
        }
    }

    void ChangeMap(bool resetProgress)
    {
        if (resetProgress)
        {
            GlobalData.PlayerStats.ResetMapProgress(true);
        }

        GlobalData.SelectMapId(mapThumbnailList[selectionIndex].mapId);
        mapThumbnailList[selectionIndex].Confirm();
        // Turning off navigation and raycasts stops further input during the 1.25 second wait.
        // Meanwhile Update skips everything because OnClick_Close is pending.
        SetThumbnailNavigation(false);
        myCanvas.blocksRaycasts = false;
        Invoke("OnClick_Close", 1.25f);
    }

    public void OnClick_Close()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB);
        panel.Hide();
    }

    public void Show()
    {
        panel.Show();
    }

    public void Hide()
    {
        panel.Hide();
    }
}
