/*
 * A selectable grid cell for one enemy. Awake fills its name and icon from EnemyData and finds the
 * owning controls. If the enemy is locked, it masks the name and swaps the icon for a lock. Drag
 * events go on to the ScrollRect so that dragging over a cell still scrolls, and they cancel auto
 * scroll. A release without a drag selects the cell. Selection plays a sound, highlights the cell,
 * scrolls to its row and refreshes the info panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GnomepediaThumbnail : Selectable, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Text textName;
    public Image icon;

    public EnemyData data;

    public GnomepediaControls mainContainer;

    public bool defaultSelected;

    [SerializeField]
    private GameObject lockedIcon;

    private const string MECANIM_IDLE = "IDLE";
    private const string MECANIM_HIGHLIGHT = "HIGHLIGHT";
    /// <summary>
    /// Cells per row. ScrollReposition divides index by this to find the row.
    /// </summary>
    private const int COUNT_COLUMNS = 6;

    private Animator animator;
    private RectTransform myTransform;
    private RectTransform contentContainer;
    private ScrollRect scrollContainer;
    /// <summary>
    /// Position in the grid, filled row by row, and the basis for the scroll target.
    /// </summary>
    public int index;

    /// <summary>
    /// Tells a tap from a drag, so releasing a drag does not select the cell.
    /// </summary>
    private bool hasBeenDragged;

    private bool locked;

    private const float cellWidth = 110f;
    private const float cellHeight = 200f;

    void Awake()
    {
        // data and the serialized references must be assigned before Awake runs.
        icon.sprite = data.icon;
        textName.text = data.name;
        animator = GetComponent<Animator>();
        myTransform = GetComponent<RectTransform>();
        if (mainContainer == null)
        {
            // Fallback when no controls were set in the inspector.
            mainContainer = GetComponentInParent<GnomepediaControls>();
        }
        scrollContainer = mainContainer.scrollRect;
        contentContainer = scrollContainer.content;

        // Lock process
        locked = GlobalData.Gnomepedia.IsLocked((int)data.enemyType);
        // The locked state is computed once here, when the cell wakes.
        if (!locked)
        {
            lockedIcon.SetActive(false);
            icon.gameObject.SetActive(true);
        }
        else {
            textName.text = "???";
            lockedIcon.SetActive(true);
            icon.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (defaultSelected)
        {
            // Selecting here makes this cell the first focus, which fires OnSelect and fills the
            // info panel.
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    void Update()
    {
    }

    #region IBeginDragHandler implementation

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mainContainer.AutoScroll = false;
        // This cell takes the drag events itself, so it passes them on to the ScrollRect by
        // message to keep the list scrollable.
        scrollContainer.SendMessage("OnBeginDrag", eventData);
        hasBeenDragged = true;
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mainContainer.AutoScroll = false;
        scrollContainer.SendMessage("OnDrag", eventData);
        hasBeenDragged = true;
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mainContainer.AutoScroll = false;
        scrollContainer.SendMessage("OnEndDrag", eventData);
        // Unity's input module sends pointer-up before end-drag. OnPointerUp therefore still sees
        // the flag set and skips selection, and the flag is cleared after that.
        hasBeenDragged = false;
    }

    #endregion

    #region IPointerEnterHandler implementation

    /// <summary>
    /// The empty pointer overrides replace Selectable's own handling, so only OnPointerUp selects.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    #endregion

    #region IPointerExitHandler implementation

    public override void OnPointerExit(PointerEventData eventData)
    {
        
    }

    #endregion

    #region IPointerDownHandler implementation

    /// <summary>
    /// Left empty so a press does not select, as the base Selectable would; selection waits for a
    /// release without a drag.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
    }

    #endregion

    #region IPointerUpHandler implementation

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!hasBeenDragged)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        hasBeenDragged = false;
    }

    #endregion

    #region ISelectHandler implementation

    public override void OnSelect(BaseEventData eventData)
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
        // The trigger names must match the parameters in the cell's Animator.
        animator.SetTrigger(MECANIM_HIGHLIGHT);
        ScrollReposition(myTransform);
        mainContainer.UpdateInfo(data);
    }

    #endregion

    #region IDeselectHandler implementation

    public override void OnDeselect(BaseEventData eventData)
    {
        animator.SetTrigger(MECANIM_IDLE);
    }

    #endregion

    public void ScrollReposition(RectTransform obj)
    {
        // Integer division gives the row: index 13 is row 2, so y is 400. x keeps its current
        // value.
        mainContainer.ScrollPosition = new Vector3(contentContainer.localPosition.x, cellHeight * (index / COUNT_COLUMNS));
        mainContainer.AutoScroll = true;
    }
}
