/*
 * Shows or hides the swipe animation and swipe area when the game assistant raises a special
 * event. The handler is subscribed while this component is enabled and removed when it is
 * disabled. IDs other than the two swipe IDs are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameHUD : MonoBehaviour
{
    [UnityEngine.SerializeField] private Animator swipeAnimation;
    [UnityEngine.SerializeField] private Animator swipeArea;

    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    private void OnEnable()
    {
        // Grid.gameAssistant must already exist when this object is enabled; otherwise accessing
        // its event throws.
        Grid.gameAssistant.ExecuteSpecialEvent += ExecuteSpecialEvent;
    }

    private void OnDisable()
    {
        Grid.gameAssistant.ExecuteSpecialEvent -= ExecuteSpecialEvent;
    }

    private void ExecuteSpecialEvent(string eventID)
    {
        if (eventID == TutorialSpecialEventID.EventID.ShowSwipeControl)
        {
            ShowSwipeControl();
        }
        else if (eventID == TutorialSpecialEventID.EventID.HideSwipeControl)
        {
            HideSwipeControl();
        }
    }

    private void ShowSwipeControl()
    {
        swipeAnimation.gameObject.SetActive(true);
        swipeArea.gameObject.SetActive(true);
    }

    private void HideSwipeControl()
    {
        swipeAnimation.gameObject.SetActive(false);
        swipeArea.gameObject.SetActive(false);
    }
}
