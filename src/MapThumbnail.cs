/*
 * Shows one map's thumbnail image and unlock costs, tracks lock, selected and highlighted state,
 * and plays confirm or unlock animations. Awake fills the cost texts and loads the sprite from
 * Resources by the table's thumbnail name. OnEnable refreshes the lock state from saved map info
 * and hides the lock overlay for unlocked maps. Event system select and deselect calls drive
 * SetHighlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapThumbnail : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerDownHandler, IPointerUpHandler
{
    const string ANIM_CONFIRM = "Confirm";
    const string ANIM_UNLOCK = "UNLOCK";

    public MapTable.MAP_ID mapId;
    public Image header;
    public GameObject overlay;
    public Text coinCost;
    public Text gemCost;
    public Text mapBadgeCost;
    public Image mapThumbnail;

    public Animator myAnim;
    public Animator overlayAnim;

    public int value;

    Button button;

    /// <summary>
    /// The map id as an int, set in Awake and used for every MapInfo lookup.
    /// </summary>
    int mapIdNum;

    public bool IsLocked { get; set; }
    public bool IsSelected { get; set; }
    public bool IsHighlighted { get; set; }
    public CanvasGroup parentCanvas { get; set; }

    public void SetHighlight(bool value)
    {
        IsHighlighted = value;

        if (value)
        {
            button.Select();
        }
    }


    public void SetNavigation(bool navigable)
    {
        // A new Navigation has only its mode set, so any explicit links configured on the button
        // are replaced.
        Navigation navigation = new Navigation();

        if (navigable)
            navigation.mode = Navigation.Mode.Horizontal;
        else
            navigation.mode = Navigation.Mode.None;

        GetComponent<Button>().navigation = navigation;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    public void OnSelect(BaseEventData eventData)
    {
        SetHighlight(true);
    }

    public void OnDeselect(BaseEventData data)
    {
        SetHighlight(false);
    }

    public void OnClick_Thumbnail()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
        IsSelected = true;

        // IsSelected is set even for locked maps; only the confirm animation depends on the lock.
        if (!GlobalData.MapInfo.IsLocked(mapIdNum))
            myAnim.SetTrigger(ANIM_CONFIRM);
    }

    public void Unlock()
    {
        overlayAnim.SetTrigger(ANIM_UNLOCK);
        IsLocked = false;
        // Changes the stored lock state, but saving is left to the caller.
        GlobalData.MapInfo.Unlock(mapIdNum);
    }

    public void Confirm()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

        if (!GlobalData.MapInfo.IsLocked(mapIdNum))
            myAnim.SetTrigger(ANIM_CONFIRM);
    }
    // Use this for initialization
    void Awake()
    {
        button = GetComponent<Button>();
        // Called by each thumbnail before the cost and thumbnail lookups below.
        MapTable.Initialize();


        coinCost.text = MapTable.GetUnlockCoins(mapId).ToString();
        gemCost.text = MapTable.GetUnlockGems(mapId).ToString();
		mapBadgeCost.text = MapTable.GetUnlockBadge(mapId).ToString();

		mapThumbnail.sprite = Resources.Load<Sprite>("map_thumbnails/" + MapTable.GetThumbnailName(mapId));

        mapIdNum = (int)mapId;
        // The overlay starts visible; OnEnable is the only place that hides it.
        overlay.gameObject.SetActive(true);
    }

    void Start()
    {


    }

    void OnEnable()
    {
        IsLocked = GlobalData.MapInfo.IsLocked(mapIdNum);

        if (!IsLocked)
        {
            overlay.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Clearing the flag means a reopened panel starts with nothing selected.
        IsSelected = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
