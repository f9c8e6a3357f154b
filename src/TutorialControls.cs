/*
 * Pages through a tutorial made of the GameObjects in pageList while IsActive is set. Show starts
 * at the first page and activates the component. Each frame, Update reads Left, Right and Cancel
 * input, scales the current page to one and all others to zero, and writes a "current/total"
 * label. Callers poll IsDone, which becomes true when the player cancels, pages past the last
 * page, or Skip is called. Hide only turns the window off and clears IsActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialControls : GridComponent
{
    public GameObject mainWindow;
    public List<GameObject> pageList;
    public UnityEngine.UI.Text pageText;

    /// <summary>
    /// Zero-based, and may reach pageList.Count, which Update treats as the end of the tutorial.
    /// </summary>
    private int pageIndex;

    public bool IsDone
    {
        get;
        set;
    }

    public void Show()
    {
        IsDone = false;

        mainWindow.SetActive(true);
        pageIndex = 0;

        IsActive = true;
    }

    public void Hide()
    {
        mainWindow.SetActive(false);

        IsActive = false;
    }

    public void NextPage()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
        // No upper bound here; stepping past the last page is how the tutorial ends, and Update
        // detects it on the next frame.
        pageIndex++;
    }

    public void PreviousPage()
    {
        if (pageIndex > 0)
        {
            SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1, 0.5f);
            pageIndex--;
        }
    }

    public void Skip()
    {
        IsDone = true;
    }

    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!IsActive)
        {
            return;
        }

        // One-based display: pageIndex 0 with 3 pages shows 1/3.
        pageText.text = (pageIndex + 1) + "/" + pageList.Count;

        // Once past the last page, input and page visibility stop updating, and IsDone stays true
        // until the next Show.
        if (pageIndex >= pageList.Count)
        {
            IsDone = true;
            return;
        }

        if (GameInput.GetButtonDown("Left"))
        {
            PreviousPage();
        }

        if (GameInput.GetButtonDown("Right"))
        {
            NextPage();
        }

        if (GameInput.GetButtonDown("Cancel"))
        {
            IsDone = true;
        }

        // Pages are hidden by zero scale rather than deactivation, so they stay active in the
        // hierarchy.
        foreach(GameObject g in pageList)
        {
            g.transform.localScale = Vector3.zero;
        }

        // The end check above ran before input was read, so NextPage on this frame can have pushed
        // pageIndex to Count; this guard stops the index from going out of range.
        if (pageIndex < pageList.Count)
        {
            pageList[pageIndex].transform.localScale = Vector3.one;
        }
	}
}
