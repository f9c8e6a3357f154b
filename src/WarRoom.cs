/*
 * Drives the main menu scene as a state machine that Update polls once per frame. Each button
 * handler plays a sound, calls LoseFocus to block canvas input, mute both menu lists and remember
 * the selected control, then opens a window or dialog. Update watches that window and, once it is
 * inactive or closed, calls GainFocus to restore input and the remembered selection. For the map,
 * power-up, upgrade and cart windows it also re-reads player data through RefreshMapData.
 * Switching between the main and customize menus also swaps the background behind a fade to black.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WarRoom : MonoBehaviour
{
    /// <summary>
    /// Set by the button handlers and LoseFocus. Update uses it to decide which window or dialog to
    /// wait on.
    /// </summary>
    public enum STATES
    {
        INTRO,
        WAR_ROOM,
        MAP_SELECT,
        WARNING,
        SETTINGS,
        GNOMEPEDIA,
        POWERUP_MENU,
        UPGRADES_MENU,
        CARTSKIN_MENU
	}

	/// <summary>
	/// The values are used as indexes into the background array, so the array order in the
	/// inspector must match 0, 1 and 2.
	/// </summary>
	public enum BACKGROUNDS : int
	{
		MAIN		= 0,
		CUSTOMIZE	= 1,
		MARKET		= 2,
	}

    public enum MODE : int
    {
        PLANNING        = 0
       ,INTERMISSION    = 1
    }

	public CanvasGroup myCanvas;
	public MapSelectControls windowMapSelect;
    public Image mapThumbnail;
    public Text mapName;
    public Text currentWave;

	public PlayerInfo playerInfo;
    public Image[] powerUpIcon;
	public Text[] powerUpCharge;

	public UIListItem buttonMapSelect;
    [SerializeField] private GameObject infinityModePanel;
    [SerializeField] private Text difficultyModifier;
    [SerializeField] private UIListItem buttonPlay;
    public LocalizedText textPlay;
    public GnomepediaControls windowGnomepedia;

    public PowerUpMenu windowPowerUpMenu;
    public UpgradesMenu windowUpgradeMenu;
    public CartSkinMenu windowCartSkinMenu;
	
	[SerializeField] private UIPanelAnimator mainMenu;
	[SerializeField] private UIPanelAnimator customizeMenu;

	[SerializeField] private Image[] background;
	[SerializeField] private Image backgroundScreen;
	
	[SerializeField] private UIList mainMenuList;
	[SerializeField] private UIList customizeMenuList;

    /// <summary>
    /// Starts as the EventSystem's first selected object. LoseFocus updates it and GainFocus
    /// restores it, so closing a window puts the cursor back on the button that opened it.
    /// </summary>
    private GameObject lastSelectedObject = null;
	private BACKGROUNDS currentBackground		= BACKGROUNDS.MAIN;
	/// <summary>
	/// Overlay color captured in Start. ManageBackgroundSwap fades back to this color after passing
	/// through black.
	/// </summary>
	private Color32 backgroundScreenColor;
	private IEnumerator SwapBackgroundCoroutine;
	/// <summary>
	/// The Lerp fraction per frame is Time.deltaTime * 20. At 60 fps that is about 0.33 of the
	/// remaining distance each frame, and at 20 fps or slower Color.Lerp clamps the fraction to 1,
	/// so the target is reached in one frame.
	/// </summary>
	private const float RATE = 20f;

	public static STATES currentState = STATES.INTRO;
    public static MODE mode = MODE.PLANNING;

	/// <summary>
	/// Shows the selected map's thumbnail and name, the current wave, both power-up slots and the
	/// difficulty modifier. The infinity-mode panel is shown only when the modifier is above zero.
	/// </summary>
	void RefreshMapData()
	{
		mapThumbnail.sprite = Resources.Load<Sprite>("map_thumbnails/" + MapTable.GetThumbnailName(GlobalData.GetSelectedMapId()));
		mapName.text = StringTable.StringById("ID_ACTIVE_MAP") + MapTable.GetName(GlobalData.GetSelectedMapId());
		currentWave.text = GlobalData.PlayerStats.currentWave.ToString();

		// A slot holding NONE hides its icon. Otherwise the icon gets the power-up's sprite and
		// its charge count, and the other slot is handled the same way.
		if (GlobalData.PlayerStats.powerUp[0] != PowerupData.POWERUP_ID.NONE)
		{
			powerUpIcon[0].gameObject.SetActive(true);
			powerUpIcon[0].sprite = Grid.dataFactory.FindPowerUpbyId(GlobalData.PlayerStats.powerUp[0]).icon;
			powerUpCharge[0].text = GlobalData.PlayerStats.powerCharges[0].ToString();
		}
		else
		{
			powerUpIcon[0].gameObject.SetActive(false);
		}

		if (GlobalData.PlayerStats.powerUp[1] != PowerupData.POWERUP_ID.NONE)
		{
			powerUpIcon[1].gameObject.SetActive(true);
			powerUpIcon[1].sprite = Grid.dataFactory.FindPowerUpbyId(GlobalData.PlayerStats.powerUp[1]).icon;
			powerUpCharge[1].text = GlobalData.PlayerStats.powerCharges[1].ToString();
		}
		else
		{
			powerUpIcon[1].gameObject.SetActive(false);
		}

        difficultyModifier.text = GlobalData.PlayerStats.difficultyModifier.ToString();
        infinityModePanel.gameObject.SetActive(GlobalData.PlayerStats.difficultyModifier > 0);
	}

	void Start()
	{
		// These run before RefreshMapData, which reads GlobalData and MapTable.
		GlobalData.Initialize();
        MapTable.Initialize();
        SoundManager.Initialize();

		currentState = STATES.INTRO;
        currentBackground = BACKGROUNDS.MAIN;
        backgroundScreenColor = backgroundScreen.color;
		
		// The list positions are fixed, so reordering items in either UIList changes which handler
		// each entry triggers. OnDestroy clears the same slots.
		mainMenuList.ItemList[0].ItemConfirmed = OnClick_Maps;
		mainMenuList.ItemList[1].ItemConfirmed = OnClick_Market;
		mainMenuList.ItemList[2].ItemConfirmed = OnClick_Customization;
		mainMenuList.ItemList[3].ItemConfirmed = OnClick_Gnomepedia;
		mainMenuList.ItemList[4].ItemConfirmed = OnClick_Play;

		customizeMenuList.ItemList[0].ItemConfirmed = OnClick_Carts;
		customizeMenuList.ItemList[1].ItemConfirmed = OnClick_PowerUp;
		customizeMenuList.ItemList[2].ItemConfirmed = OnClick_Upgrades;
		customizeMenuList.ItemList[3].ItemConfirmed = OnClick_Customization_Back;
		
		RefreshMapData();

        // Only the label changes in INTERMISSION mode. OnClick_Play does the same thing in either
        // mode.
        if (mode == MODE.INTERMISSION)
        {
            textPlay.UpdateText("ID_READY");
        }

        Grid.loadingScreen.Hide();

        lastSelectedObject = EventSystem.current.firstSelectedGameObject;
	}

	void OnDestroy()
	{
		mainMenuList.ItemList[0].ItemConfirmed = null;
		mainMenuList.ItemList[1].ItemConfirmed = null;
		mainMenuList.ItemList[2].ItemConfirmed = null;
		mainMenuList.ItemList[3].ItemConfirmed = null;
		mainMenuList.ItemList[4].ItemConfirmed = null;

		customizeMenuList.ItemList[0].ItemConfirmed = null;
		customizeMenuList.ItemList[1].ItemConfirmed = null;
		customizeMenuList.ItemList[2].ItemConfirmed = null;
		customizeMenuList.ItemList[3].ItemConfirmed = null;
	}

	void Update()
	{
		switch (currentState)
		{
            case STATES.INTRO:
			{
				// INTRO lasts one frame. It shows the main menu and selects Play once the player
				// is past wave 1, otherwise Map Select. For example, currentWave 1 selects Map
				// Select.
				currentState = STATES.WAR_ROOM;
				
				mainMenu.Show();
				customizeMenu.Hide();
				
				EventSystem.current.SetSelectedGameObject(GlobalData.PlayerStats.currentWave > 1 ? buttonPlay.gameObject : buttonMapSelect.gameObject);

			} break;
			
            case STATES.WAR_ROOM:
			{
                // The cancel axis is checked first, so if both inputs arrive in the same frame the
                // application quits and settings do not open.
                if (GameInput.GetAxis(GameConstants.AXIS_CANCEL) > 0)
				{
					Application.Quit();
				}
				else if (GameInput.GetButtonDown(GameConstants.AXIS_ALT))
				{
					OnClick_Settings();
				}

			} break;

            case STATES.MAP_SELECT:
			{
				if (!windowMapSelect.isActiveAndEnabled)
				{
					GainFocus(STATES.WAR_ROOM);
					RefreshMapData();
				}

            } break;

            case STATES.GNOMEPEDIA:
			{
				if (!windowGnomepedia.isActiveAndEnabled)
				{
					GainFocus(STATES.WAR_ROOM);
				}

            } break;

            case STATES.WARNING:
            {
                // The dialog opened by OnClick_Market is polled each frame until it reports CLOSE,
                // and is then hidden here.
                if (Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
                {
                    Grid.dialogBox.Hide();
                    GainFocus(STATES.WAR_ROOM);
                }
            
            } break;

            case STATES.SETTINGS:
            {
                if (!Grid.pauseMenu.IsActive)
                {
                    GainFocus(STATES.WAR_ROOM);
                }

            } break;

            case STATES.POWERUP_MENU:
            {
                if (!windowPowerUpMenu.isActiveAndEnabled)
				{
					GainFocus(STATES.WAR_ROOM);
					RefreshMapData();
				}

            } break;

            case STATES.UPGRADES_MENU:
            {
                if (!windowUpgradeMenu.isActiveAndEnabled)
				{
					GainFocus(STATES.WAR_ROOM);
					RefreshMapData();
				}

            } break;

            case STATES.CARTSKIN_MENU:
            {
                if (!windowCartSkinMenu.isActiveAndEnabled)
				{
					GainFocus(STATES.WAR_ROOM);
					RefreshMapData();
				}

            } break;
		}
	}

	/// <summary>
	/// Stops any swap already running so two fades never fight over the overlay color. The new swap
	/// starts from whatever color the overlay has reached.
	/// </summary>
	private void SwapBackground(BACKGROUNDS dest)
	{
		if (SwapBackgroundCoroutine != null)
		{
			StopCoroutine(SwapBackgroundCoroutine);
		}

		SwapBackgroundCoroutine = ManageBackgroundSwap(dest);
		StartCoroutine(SwapBackgroundCoroutine);
	}

	private IEnumerator ManageBackgroundSwap(BACKGROUNDS dest)
	{
		while (backgroundScreen.color != Color.black)
		{
			backgroundScreen.color = Color.Lerp(backgroundScreen.color, Color.black, Time.deltaTime * RATE);
			yield return null;
		}

		// The swap happens only once the overlay is black, so the change of image is hidden.
		background[(int)currentBackground].gameObject.SetActive(false);

		currentBackground = dest;

		background[(int)currentBackground].gameObject.SetActive(true);
		// Moves the new background to the end of its parent's children so it draws above its
		// sibling backgrounds.
		background[(int)currentBackground].transform.SetAsLastSibling();

		while (backgroundScreen.color != backgroundScreenColor)
        {
            backgroundScreen.color = Color.Lerp(backgroundScreen.color, backgroundScreenColor, Time.deltaTime * RATE);
			yield return null;
		}
	}

	public void OnClick_Customization()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

		SwapBackground(BACKGROUNDS.CUSTOMIZE);

		mainMenu.Hide();
		customizeMenu.Show();
	}

	public void OnClick_Customization_Back()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
		
		SwapBackground(BACKGROUNDS.MAIN);
		
		customizeMenu.Hide();
		mainMenu.Show();
	}

	public void OnClick_PowerUp()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

		LoseFocus(STATES.POWERUP_MENU);
        windowPowerUpMenu.gameObject.SetActive(true);
        windowPowerUpMenu.Show();
	}

    public void OnClick_Upgrades()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
		
		LoseFocus(STATES.UPGRADES_MENU);
        windowUpgradeMenu.gameObject.SetActive(true);
	    windowUpgradeMenu.Show();
	}

	public void OnClick_Carts()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

        LoseFocus(STATES.CARTSKIN_MENU);
        windowCartSkinMenu.gameObject.SetActive(true);
        windowCartSkinMenu.Show();
	}
    public void OnClick_Gnomepedia()
    {
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

		LoseFocus(STATES.GNOMEPEDIA);
        windowGnomepedia.gameObject.SetActive(true);
	    windowGnomepedia.Show();
    }

	public void OnClick_Maps()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);

		LoseFocus(STATES.MAP_SELECT);
        windowMapSelect.gameObject.SetActive(true);
	    windowMapSelect.Show();
	}

	/// <summary>
	/// No window opens here. The WARNING state waits for the dialog to be closed.
	/// </summary>
	public void OnClick_Market()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB);

        LoseFocus(STATES.WARNING);
        Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE, "ID_WARNING", "ID_COMING_SOON");
	}
	
	/// <summary>
	/// State is saved before the async scene load begins. The state machine is not changed, so it
	/// keeps running until the scene unloads.
	/// </summary>
	public void OnClick_Play()
	{
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
		
		Grid.loadingScreen.Show();
		GlobalData.StoreToSaveData();
		
        SceneManager.LoadSceneAsync(GameConstants.SCENE_MAP1);
	}

	public void OnClick_Settings()
	{
        // Focus is dropped before the pause menu is shown. The SETTINGS case then waits for the
        // pause menu's IsActive to become false.
        LoseFocus(STATES.SETTINGS);

		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2);
        Grid.pauseMenu.Show(PauseMenu.TYPE.SETTINGS);
	}
	
	/// <summary>
	/// Reverses LoseFocus. It sets the state, re-enables raycasts and interaction, unmutes both
	/// lists and reselects the remembered control.
	/// </summary>
	private void GainFocus(STATES nextState)
	{
		currentState = nextState;
		myCanvas.blocksRaycasts = true;
		myCanvas.interactable = true;

		mainMenuList.UnMute();
		customizeMenuList.UnMute();
        EventSystem.current.SetSelectedGameObject(lastSelectedObject);
	}
	
	private void LoseFocus(STATES nextState)
	{
		currentState = nextState;
		myCanvas.blocksRaycasts = false;
		myCanvas.interactable = false;

		mainMenuList.Mute();
		customizeMenuList.Mute();

        // Records the selection before the opened window changes it, so GainFocus can restore it.
        lastSelectedObject = EventSystem.current.currentSelectedGameObject;
	}
}
