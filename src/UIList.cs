/*
 * Drives a menu list from the UI axis and submit button. Update moves a clamped selection index,
 * calls Select on the chosen item, optionally confirms it, moves a cursor to it and clears the
 * highlight on every other item. Input is throttled by GameConstants.INPUT_INTERVAL, and an
 * optional auto-scroll eases the ScrollRect toward ScrollPosition. Mute and UnMute switch both
 * axis input and pointer interaction off and on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(CanvasGroup))]
public class UIList : MonoBehaviour {

    public enum Direction {
        Vertical,
        Horizontal
    }

    [SerializeField]
    private CanvasGroup myCanvas;
    [SerializeField]
    protected GameObject listContainer;    
    [SerializeField]
    protected RectTransform cursorImage;
    [SerializeField]
    protected ScrollRect scrollRect;
    [SerializeField]
    private bool confirmable;

    private const float SCROLL_TIME = 0.2f;
    protected int selectedItemIndex;
    protected List<UIListItem> itemList;
    protected int itemCount;
    private float inputTime;
    private bool autoScroll;
    private float refVelocity;

    #region Properties
    public Direction ListDirection { get; set; }
    public float ScrollPosition { get; set; }
    /// <summary>
    /// Setting AutoScroll also zeroes the SmoothDamp velocity, so every new scroll starts from
    /// rest.
    /// </summary>
    public bool AutoScroll { 
        get { return autoScroll; }
        set {
            autoScroll = value;
            refVelocity = 0;
        }
    }
    public List<UIListItem> ItemList { get { return itemList; } }
    public bool CanListenToInput { get; set; }
    #endregion

    void Awake() {
        // Items are gathered from listContainer's children only when the list was not filled
        // before Awake, and itemCount is fixed here and not updated later.
        if (itemList == null) {
            itemList = new List<UIListItem>(listContainer.GetComponentsInChildren<UIListItem>());
        }
        itemCount = itemList.Count;
    }

    protected virtual void Start() {
        inputTime = 0;
        CanListenToInput = true;
    }

    protected virtual void Update() {
  		if (CanListenToInput) {
            // Once an input is accepted, the next one waits INPUT_INTERVAL seconds; when the axis
            // is centred, inputTime is reset to 0 so the next press registers at once.
            if (Time.time >= inputTime) {
                inputTime = Time.time + GameConstants.INPUT_INTERVAL;
                int modifier = 1;

                // A positive axis moves back one item on a vertical list and forward on a
                // horizontal one: with index 2, up gives 2-1=1 and right gives 2-(-1)=3.
                modifier = ListDirection == Direction.Horizontal ? -1 : 1;

    			if (GameInput.GetAxis(ListDirection == Direction.Vertical ? GameConstants.AXIS_VERTICAL_UI : GameConstants.AXIS_HORIZONTAL_UI) >= 1f) {
                    SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
                    // Clamp keeps the index inside 0..itemCount-1.
                    selectedItemIndex = Mathf.Clamp(selectedItemIndex - modifier, 0, itemCount - 1);
                    itemList[selectedItemIndex].Select();
    		    }
    		    else if (GameInput.GetAxis(ListDirection == Direction.Vertical ? GameConstants.AXIS_VERTICAL_UI : GameConstants.AXIS_HORIZONTAL_UI) <= -1f) {
                    SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
                    selectedItemIndex = Mathf.Clamp(selectedItemIndex + modifier, 0, itemCount - 1);
                    itemList[selectedItemIndex].Select();
    		    }
                else {
                    inputTime = 0;
                }

                // Submit is read only inside the input window and only when the list is
                // confirmable.
                if (confirmable && GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT)) {
                    itemList[selectedItemIndex].Confirm();
                }

                if (cursorImage != null) {
			    	cursorImage.position = itemList[selectedItemIndex].CursorAnchor.position;
			    }
            }
            
            // This runs every frame and compares each item's Index with selectedItemIndex, so
            // Index values must match list positions or the selected item loses its highlight.
            foreach (UIListItem item in itemList) {
                if (selectedItemIndex != item.Index) item.SetHighlight(false);
            }

            if (AutoScroll) {
                float velocity = 0f;
                if (ListDirection == Direction.Horizontal) {
                    // SmoothDamp eases toward ScrollPosition over about SCROLL_TIME seconds; once
                    // within 0.001 the position snaps and auto-scroll turns itself off.
                    scrollRect.horizontalNormalizedPosition = Mathf.SmoothDamp(scrollRect.horizontalNormalizedPosition, ScrollPosition, ref refVelocity, SCROLL_TIME);
                    if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - ScrollPosition) < 0.001f) {
                        scrollRect.horizontalNormalizedPosition = ScrollPosition;
                        AutoScroll = false;
                    }
                }
                else {
                    scrollRect.verticalNormalizedPosition = Mathf.SmoothDamp(scrollRect.verticalNormalizedPosition, ScrollPosition, ref refVelocity, SCROLL_TIME);
                    if (Mathf.Abs(scrollRect.verticalNormalizedPosition - ScrollPosition) < 0.001f) {
                        scrollRect.verticalNormalizedPosition = ScrollPosition;
                        AutoScroll = false;
                    }
                }
            }
  		}
  	}

    public void UnMute() {
        if (cursorImage != null) {
            cursorImage.gameObject.SetActive(true);
        }
        CanListenToInput = true;
        myCanvas.interactable = true;
        myCanvas.blocksRaycasts = true;
    }

    public void Mute() {
        if (cursorImage != null) {
            cursorImage.gameObject.SetActive(false);
        }
        CanListenToInput = false;
        // Clearing interactable and blocksRaycasts on the CanvasGroup makes pointer events ignore
        // the list as well as the axis input.
        myCanvas.interactable = false;
        myCanvas.blocksRaycasts = false;
    }

}
