/*
 * Represents one selectable list entry that reports selection and confirmation through its
 * delegates. Keyboard navigation reaches it through Select, the EventSystem through OnSelect, and
 * a pointer click through Select followed by Confirm. A disabled item still reports selection but
 * never highlights or confirms.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class UIListItem : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler {

	public delegate void OnSelectItem(int index);
	public delegate void OnPreviewItem(int index);
	public delegate void OnConfirmItem();

	[SerializeField]
	private RectTransform cursorAnchor;	
	[SerializeField]
	protected GameObject highlightImage;
	[SerializeField]
	private Text text;
	[SerializeField]
	private Image icon;

	public OnSelectItem ItemSelected;
    public OnConfirmItem ItemConfirmed;

	private Image panel;
	public RectTransform rect;
	private bool active = true;

	#region Properties
	public int Index { get; set; }
	public RectTransform CursorAnchor { get { return cursorAnchor; } }
	public Text TextField { get { return text; } set { text = value; } }
	public Image Icon { get { return icon; } set { icon = value; } }
	#endregion

	void Awake() {
		panel = GetComponent<Image>();
		rect = (RectTransform)transform;
	}

	void Start() {
	}

    /// <summary>
    /// Dropping the delegates releases references to whatever subscribed.
    /// </summary>
    protected void OnDestroy() {
        ItemSelected = null;
        ItemConfirmed = null;
    }

	protected virtual void Update() {
	}

	public void SetHighlight(bool val) {
		highlightImage.SetActive(val);
	}

	public void Enable() {
		panel.color = Color.white;
		this.gameObject.SetActive(true);
		active = true;
	}

	/// <summary>
	/// Passing false keeps the item visible but greyed and inactive.
	/// </summary>
	public void Disable(bool hide = true) {
		panel.color = Color.gray;
		if (hide) {
			this.gameObject.SetActive(false);
		}
		active = false;
	}

	public virtual void Select() {
		if (active) SetHighlight(true);
		// ItemSelected is invoked without a null check, so a handler must be assigned before any
		// selection.
		ItemSelected(Index);
	}

    public virtual void Confirm() {
		if (ItemConfirmed != null && active) ItemConfirmed();
	}

	public virtual void OnPointerClick(PointerEventData eventData) {
		Select();
        Confirm();
	}

	public virtual void OnPointerDown(PointerEventData eventData) {
	}

	public virtual void OnPointerUp(PointerEventData eventData) {
	}

	public virtual void OnSelect(BaseEventData eventData) {
		Select();
	}
}
