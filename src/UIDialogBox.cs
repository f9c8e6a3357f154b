/*
 * A modal dialog offering Yes/No, OK/Cancel or Close choices. ShowDialog shows the matching button
 * hints, fills the localized header and message, and marks the dialog active. Button clicks, or
 * Submit and Cancel input read in Update, store the choice in value. Callers poll it through
 * GetValue and close the dialog with Hide. The CanvasGroup overload disables input on a parent
 * group until Hide restores it.
 */
using UnityEngine;

public class UIDialogBox : GridComponent
{
    public enum TYPE
    {
        TYPE_YES_NO = 0,
        TYPE_OK_CANCEL,
        TYPE_CLOSE
    }

    public enum VALUE
    {
        NONE = 0,
        POSITIVE,
        NEGATIVE,
        CLOSE
    }

    public GameObject       dialogWindow;
    public GameObject       hintYes;
    public GameObject       hintNo;
    public GameObject       hintOk;
    public GameObject       hintCancel;
    public GameObject       hintClose;
    public LocalizedText    header;
    public LocalizedText    message;

    /// <summary>
    /// Set only by the CanvasGroup overload of ShowDialog; Hide re-enables its raycasts and
    /// interactivity, then clears it.
    /// </summary>
    CanvasGroup             parent;
    /// <summary>
    /// Holds the latest choice until GetValue(true) resets it to NONE; neither ShowDialog nor Hide
    /// clears it.
    /// </summary>
    VALUE                   value;
    TYPE                    type;


    public bool IsVisible
    {
        get; set;
    }

    /// <summary>
    /// Returns the stored choice, and with clear true the next call returns NONE, so a caller
    /// polling every frame sees each click only once.
    /// </summary>
    public VALUE GetValue(bool clear)
    {
        VALUE v = value;

        if (clear)
        {
            value = VALUE.NONE;
        }

        return v;
    }

    /// <summary>
    /// The dialog TYPE that ShowDialog set.
    /// </summary>
    public TYPE GetDialogType()
    {
        return type;
    }

    public void ShowDialog(TYPE dType, string idHeader, string idMessage, CanvasGroup p)
    {
        p.blocksRaycasts = false;
        p.interactable = false;

        parent = p;
        // The parent is stored before the shared overload runs so that Hide can re-enable it
        // later.
        ShowDialog(dType, idHeader, idMessage);
    }

    public void ShowDialog(TYPE dType, string idHeader, string idMessage)
    {
        type = dType;

        // All hints are hidden first so only the pair for dType remains; a TYPE value not handled
        // by the switch leaves none visible.
        hintClose.SetActive(false);
        hintYes.SetActive(false);
        hintNo.SetActive(false);
        hintOk.SetActive(false);
        hintCancel.SetActive(false);

        switch (dType)
        {
            case TYPE.TYPE_CLOSE:
                {
                    hintClose.SetActive(true);
                    break;
                }

            case TYPE.TYPE_OK_CANCEL:
                {
                    hintOk.SetActive(true);
                    hintCancel.SetActive(true);
                    break;
                }

            case TYPE.TYPE_YES_NO:
                {
                    hintYes.SetActive(true);
                    hintNo.SetActive(true);
                    break;
                }
        }

        header.UpdateText(idHeader);
        message.UpdateText(idMessage);
        dialogWindow.SetActive(true);

        IsVisible = true;
        IsActive = true;
    }

    public void OnClick_Close()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
        value = VALUE.CLOSE;
    }

    public void OnClick_Positive()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
        value = VALUE.POSITIVE;
    }

    public void OnClick_Negative()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        value = VALUE.NEGATIVE;
    }

    public void Hide()
    {
        IsVisible = false;
        IsActive = false;

        dialogWindow.SetActive(false);

        if (parent != null)
        {
            parent.blocksRaycasts = true;
            parent.interactable = true;
            parent = null;
        }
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

        // Cancel maps to CLOSE for a close dialog and to NEGATIVE for the other types.
        if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
        {
            if (type == TYPE.TYPE_CLOSE)
            {
                OnClick_Close();
            }
            else
            {
                OnClick_Negative();
            }
        }

        // Submit does nothing for TYPE_CLOSE, so that dialog yields a choice only through Cancel
        // or its button.
        if (GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT))
        {
            if (type == TYPE.TYPE_OK_CANCEL || type == TYPE.TYPE_YES_NO)
            {
                OnClick_Positive();
            }
        }
    }
}
