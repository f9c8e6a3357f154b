/*
 * Runs the pause and settings menu as a per-frame state machine keyed on currentMode. Show opens
 * it and loads the volume and control-scheme widgets from GlobalData.Settings, and Close hides it
 * and saves those settings. While the menu is active, Update polls input, the shared dialog box or
 * the tutorial and moves between the main, controls and credits pages, a quit confirmation, a
 * tutorial and two screenshot levels. Quitting hides the window, waits for it to leave the
 * hierarchy, then unpauses and loads the title scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenu : GridComponent
{
    /// <summary>
    /// Selects the header text and whether the quit button is offered; only PAUSE offers quitting
    /// to the title.
    /// </summary>
    public enum TYPE
    {
        PAUSE,
        SETTINGS,
    }
    
    private TYPE menuType;
    /// <summary>
    /// Sub-page or overlay the menu is in, which decides what Update listens for each frame.
    /// </summary>
    public enum MODE
    {
        MAIN,
        CONTROLS,
        CREDITS,
        TUTORIAL,
        CONFIRM_QUIT,
        SCREENSHOT_MODE_1,
        SCREENSHOT_MODE_2,
    };
    private MODE currentMode;

    public GameObject menuWindow;
    public LocalizedText header;
    public Slider volume;
    public GameObject buttonBack;
    public GameObject buttonClose;
    public GameObject buttonQuit;
    public GameObject mainWindow;
    public GameObject controlsWindow;
    public GameObject creditsWindow;
    public CanvasGroup myCanvasGroup;
    public Toggle toggleVirtualPad;
    public Toggle toggleTouchscreen;
    /// <summary>
    /// Receivers get showUi for the wider game UI and showHud for the HUD; the screenshot levels
    /// pass (false,true), (false,false) and (true,true).
    /// </summary>
    public delegate void ShowHideUiCallback(bool showUi,bool showHud);
    public ShowHideUiCallback ShowHideUi;

    /// <summary>
    /// Focused UI object saved before leaving the main page, so SwitchToMain can put keyboard or
    /// gamepad focus back on it.
    /// </summary>
    private GameObject lastSelected;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // IsActive is cleared by Close, so a hidden menu reacts to no input even though the
        // component keeps updating.
        if(IsActive == false) { return; }
        switch (currentMode)
        {
            case MODE.CONFIRM_QUIT:
                {
                    // Polled every frame; while no answer is given the mode stays CONFIRM_QUIT and
                    // the menu stays non-interactive.
                    UIDialogBox.VALUE val = Grid.dialogBox.GetValue(true);
                    if (val == UIDialogBox.VALUE.POSITIVE)
                    {
                        Grid.dialogBox.Hide();
                        BackToTitle();
                    }
                    else if (val == UIDialogBox.VALUE.NEGATIVE)
                    {
                        Grid.dialogBox.Hide();
                        // Undoes the input lock set in AskQuit; a positive answer skips this
                        // because the menu closes instead.
                        myCanvasGroup.blocksRaycasts = true;
                        myCanvasGroup.interactable = true;
                        SwitchToMain();
                    }
                }
                break;
            case MODE.CONTROLS:
                {
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        SwitchToMain();
                    }
                }
                break;
            case MODE.CREDITS:
                {
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        SwitchToMain();
                    }
                }
                break;
            case MODE.SCREENSHOT_MODE_1:
                {
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        ScreenshotModeOnLv2();
                    }
                }
                break;
            case MODE.SCREENSHOT_MODE_2:
                {
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        ScreenshotModeOff();
                    }
                }
                break;
            case MODE.MAIN:
                {
                    // Cancel on the main page steps into screenshot mode; each further cancel goes
                    // deeper, then back: MAIN, then SCREENSHOT_MODE_1, then SCREENSHOT_MODE_2,
                    // then MAIN.
                    if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
                    {
                        ScreenshotModeOnLv1();
                    }
                    else if (menuType == TYPE.PAUSE && GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_X))
                    {
                        AskQuit();
                    }
                    else if (GameInput.GetButtonDown(GameConstants.AXIS_PAUSE))
                    {
                        Close();
                    }
                }
                break;
            case MODE.TUTORIAL:
                {
                    // IsDone is polled rather than awaited, so the menu regains input on the first
                    // frame after the tutorial reports that it is finished.
                    if (Grid.tutorialControl.IsDone)
                    {
                        myCanvasGroup.blocksRaycasts = true;
                        myCanvasGroup.interactable = true;
                        Grid.tutorialControl.Hide();
                        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
                        SwitchToMain();
                    }
                }
                break;


        }
    }

    /// <summary>
    /// Called by Show before SwitchToMain; SwitchToMain sets the quit button again from the same
    /// menuType.
    /// </summary>
    public void SetType(TYPE t)
    {
        menuType = t;

        if (menuType == TYPE.PAUSE)
        {
            header.UpdateText("ID_PAUSE");
            buttonQuit.SetActive(true);
        }
        else
        {
            header.UpdateText("ID_SETTINGS");
            buttonQuit.SetActive(false);
        }
    }

    public void AskQuit()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
        // Stops the menu's own buttons from taking clicks or navigation while the yes/no dialog
        // has focus.
        myCanvasGroup.blocksRaycasts = false;
        myCanvasGroup.interactable = false;
        Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_YES_NO, "ID_CONFIRM", "ID_BACK_TO_TITLE");
        currentMode = MODE.CONFIRM_QUIT;
    }
    private void BackToTitle()
    {
        // Close clears IsActive and saves the settings before the scene load starts.
        Close();
        SoundManager.PlaySfx(SoundManager.SfxIndex.PUFF);
        StartCoroutine("LoadScene");
    }
    private System.Collections.IEnumerator LoadScene()
    {
        // Checks once per frame until menuWindow is inactive in the hierarchy, so the scene change
        // only begins after the window is gone.
        while (menuWindow.activeInHierarchy == true){
            yield return null;
        }
        // Restores normal time and clears the pause flag before leaving, so the title scene does
        // not start paused.
        Time.timeScale = 1f;
        LevelManager.IsPaused = false;
        Grid.loadingScreen.Show();
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.SCENE_TITLE);
    }

    public void SwitchToCredits()
    {
        // Saves the current focus for SwitchToMain; the credits page hides both close and quit,
        // leaving Back or cancel as the exit.
        lastSelected = EventSystem.current.currentSelectedGameObject;
        currentMode = MODE.CREDITS;
        controlsWindow.SetActive(false);
        mainWindow.SetActive(false);
        creditsWindow.SetActive(true);
        buttonClose.SetActive(false);
        buttonQuit.SetActive(false);
        buttonBack.SetActive(true);
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    public void SwitchToControls()
    {
        lastSelected = EventSystem.current.currentSelectedGameObject;
        currentMode = MODE.CONTROLS;
        controlsWindow.SetActive(true);
        mainWindow.SetActive(false);
        creditsWindow.SetActive(false);
        buttonQuit.SetActive(false);
        buttonClose.SetActive(false);
        buttonBack.SetActive(true);
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    /// <summary>
    /// Shared return point for cancel, Back, a declined quit, the finished tutorial and Show. It
    /// restores the saved focus and shows the quit button for the PAUSE type only.
    /// </summary>
    public void SwitchToMain()
    {
        EventSystem.current.SetSelectedGameObject(lastSelected);
        currentMode = MODE.MAIN;
        controlsWindow.SetActive(false);
        mainWindow.SetActive(true);
        creditsWindow.SetActive(false);
        if (menuType == TYPE.PAUSE)
        {
            buttonQuit.SetActive(true);
        }
        else
        {
            buttonQuit.SetActive(false);
        }
        buttonBack.SetActive(false);
        buttonClose.SetActive(true);
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
    }

    public void ScreenshotModeOnLv1()
    {
        currentMode = MODE.SCREENSHOT_MODE_1;
        // Alpha 0 hides the menu but leaves its input flags on; Update still reads cancel because
        // the mode is SCREENSHOT_MODE_1.
        myCanvasGroup.alpha = 0f;
        ShowHideUi.Invoke(false,true);
    }

    public void ScreenshotModeOnLv2()
    {
        currentMode = MODE.SCREENSHOT_MODE_2;
        myCanvasGroup.alpha = 0f;
        ShowHideUi.Invoke(false, false);
    }

    public void ScreenshotModeOff()
    {
        currentMode = MODE.MAIN;
        myCanvasGroup.alpha = 1f;
        ShowHideUi.Invoke(true, true);
    }

    public void Close()
    {
        // Hides the window through its UIPanelAnimator, which the LoadScene loop waits on.
        menuWindow.GetComponent<UIPanelAnimator>().Hide();
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
        IsActive = false;
        // Settings are saved on every close, so changes made to volume or the control scheme are
        // kept even when the menu closes with no other action.
        GlobalData.Settings.SaveToData();
    }

    public void ShowTutorial()
    {
        lastSelected = EventSystem.current.currentSelectedGameObject;
        // Locks the menu while the tutorial is shown; the TUTORIAL case in Update unlocks it when
        // the tutorial reports done.
        myCanvasGroup.blocksRaycasts = false;
        myCanvasGroup.interactable = false;
        Grid.tutorialControl.Show();
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
        currentMode = MODE.TUTORIAL;
    }

    /// <summary>
    /// Order matters: SwitchToMain restores the old lastSelected, and the last line then moves
    /// focus to the volume slider. If the stored scheme is neither VIRTUAL_PAD nor TOUCHSCREEN,
    /// both toggles keep their previous state.
    /// </summary>
    public void Show(TYPE t)
    {
        IsActive = true;
        SetType(t);
        SwitchToMain();
        menuWindow.GetComponent<UIPanelAnimator>().Show();
        volume.value = GlobalData.Settings.GetVolume();
        if (GlobalData.Settings.GetControlScheme() == GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD)
        {
            toggleVirtualPad.isOn = true;
            toggleTouchscreen.isOn = false;
        }
        else if(GlobalData.Settings.GetControlScheme() == GlobalData.Settings.CONTROL_SCHEME.TOUCHSCREEN)
        {
            toggleTouchscreen.isOn = true;
            toggleVirtualPad.isOn = false;
        }
        myCanvasGroup.blocksRaycasts = true;
        myCanvasGroup.interactable = true;
        EventSystem.current.SetSelectedGameObject(volume.gameObject);
    }

    /// <summary>
    /// Copies the slider's current value into the settings as it stands; nothing is written to disk
    /// until Close.
    /// </summary>
    public void AdjustVolume()
    {
        GlobalData.Settings.SetVolume(volume.value);
    }

    /// <summary>
    /// If both toggles are on, VIRTUAL_PAD wins; if both are off, the stored scheme stays
    /// unchanged.
    /// </summary>
    public void SetControlScheme()
    {
        if (toggleVirtualPad.isOn == true)
        {
            GlobalData.Settings.SetControlScheme(GlobalData.Settings.CONTROL_SCHEME.VIRTUAL_PAD);
        }
        else if (toggleTouchscreen.isOn== true)
        {
            GlobalData.Settings.SetControlScheme(GlobalData.Settings.CONTROL_SCHEME.TOUCHSCREEN);
        }
    }
    
}
