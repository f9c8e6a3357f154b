using UnityEngine;

public class UICanvasManager : MonoBehaviour
{
    /// <summary>
    /// Assumes a CanvasGroup on the same object. AcceptsInput called before Start would find it
    /// unset.
    /// </summary>
    private CanvasGroup canvasGroup;

    // Use this for initialization
    void Start ()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void AcceptsInput(bool value)
    {
        canvasGroup.blocksRaycasts = value;
    }
}
