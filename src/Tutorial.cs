/*
 * Runs one group of scripted tutorial steps: each entry runs its pre events, shows a message in
 * the shared assistant window, waits for a tap or a matching Notify, then runs its post events,
 * which may chain to another entry or save the group. A static flag lets only one sequence run at
 * a time. A static bitmask with one bit per group records finished groups so they do not repeat,
 * and it is written to PlayerPrefs only when saving is enabled. PerformEvent looks up step actions
 * by name and forwards most of them to GameAssistant delegates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Values are bit positions in the save mask, so they must be unique and below 32 for the int
	/// shift; COUNT marks how many groups exist.
	/// </summary>
	public enum TutorialGroup
	{
		GROUP_CONTROLS = 0,
		GROUP_POWERUP = 1,
		GROUP_DAMAGE = 2,
		GROUP_RESOURCES = 3,
		GROUP_INFINITY_MODE = 4,
		GROUP_POWERUP_COLLECTED = 5,
		GROUP_WARROOM_INTERMISSION = 6,
		GROUP_POWERUP_MENU = 7,
		GROUP_MAP_SELECT = 8,
		GROUP_UPGRADES = 9,
		COUNT = 10,
	}

	/// <summary>
	/// Set by LoadTutorialGroup from the save mask; false once this group's bit is set.
	/// </summary>
	protected bool groupEnabled;
	[SerializeField]
	protected TutorialData[] tutorialData;
	[SerializeField]
	protected TutorialGroup groupID;
	[SerializeField]
	protected bool startSequenceOnAwake;

	/// <summary>
	/// started is set by StartTutorialSequence and finished by SaveTutorialGroup; AbortTutorial
	/// acts only between the two, and aborted stops pending pre and post events.
	/// </summary>
	private bool started = false;
	private bool finished = false;
	private bool aborted = false;

	/// <summary>
	/// Shared by every instance, so a second group cannot start while one is running.
	/// </summary>
	private static bool inProgress = false;
	private const int INACTIVE = -1;
	/// <summary>
	/// Index into tutorialData of the entry being shown, or INACTIVE (-1) when none.
	/// </summary>
	private int activeEntry = INACTIVE;

	private UnityEngine.EventSystems.PhysicsRaycaster physicsRaycaster;
	private UnityEngine.UI.GraphicRaycaster graphicRaycaster;

	/// <summary>
	/// Objects hidden by DeactivateGameObjects are kept here so ActivateGameObjects can find them,
	/// because GameObject.Find does not return inactive objects.
	/// </summary>
	private List<GameObject> deactivatedObjects;

	public static bool InProgress { get { return inProgress; } }
	
	/// <summary>
	/// Requires the Grid assistant to exist and have tutorials enabled, and this group's bit to be
	/// clear.
	/// </summary>
	public bool tutorialEnabled
	{
		get
		{
			return Grid.isAvailable && Grid.gameAssistant.tutorialEnabled && this.groupEnabled;
		}
	}

	/// <summary>
	/// Bitmask of completed groups; bit n set means group n has finished.
	/// </summary>
	private static int saveState;
	public static int SaveState
	{
		get { return Tutorial.saveState; }
	}

	private const string PLAYERPREF_TUTORIAL_SAVESTATE = "TUTORIAL";

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	protected void Awake()
	{
		this.deactivatedObjects = new List<GameObject>();

		if (this.startSequenceOnAwake)
		{
			this.StartTutorialSequence();
		}
	}

	void OnDestroy()
	{
		// Destroying the object mid-sequence goes through the abort path, so time scale, input and
		// pause are restored.
		this.AbortTutorial();
	}

	public void AbortTutorial()
	{
		// aborted is set before EndTutorial, so its post-event loop breaks at once and no chained
		// entry starts; the group is then saved so it will not run again.
		if (this.started && this.finished == false)
		{
			Debug.Log("Tutorial is aborted...");
			this.aborted = true;

			Grid.gameAssistant.AbortSlowMoThenPause();
			Grid.gameAssistant.tutorialPointer.Hide();
			GameInput.enabled = true;
			this.EndTutorial();
			Grid.gameAssistant.UnblockInput();

			if (Grid.gameAssistant.UnPauseGame != null)
			{
				Grid.gameAssistant.UnPauseGame();
			}

			this.SaveTutorialGroup(this.groupID);
		}
	}

	/// <summary>
	/// Claims the global slot, reads this group's save bit, then shows the first entry; when the
	/// group is already done, ShowTutorial releases the slot and returns false.
	/// </summary>
	public bool StartTutorialSequence(float delay = 0f)
	{
		if (Tutorial.inProgress)
		{
			Debug.Log("A tutorial is already in progress...");
			return false;
		}

		Debug.Log("Starting tutorial " + groupID);
		Tutorial.inProgress = true;
		this.started = true;
		this.LoadTutorialGroup(this.groupID);
		return this.ShowTutorial(this.tutorialData[0].ID, delay);
	}

	/// <summary>
	/// Finds the first entry whose ID matches, then waits for the assistant in a coroutine; the
	/// window itself appears later, in StartTutorial. An unknown ID releases the global slot.
	/// </summary>
	public bool ShowTutorial(string entry, float delay = 0f)
	{
		if (this.tutorialEnabled == false)
		{
			Debug.Log("Either the tutorial system is turned off, or this tutorial group has already fired before. Aborting...");
			this.started = false;
			Tutorial.inProgress = false;
			return false;
		}

		int entryIndex = INACTIVE;

		for (int i = 0; i < this.tutorialData.Length; i++)
		{
			if (this.tutorialData[i].ID.Equals(entry))
			{
				entryIndex = i;
				break;
			}
		}

		if (entryIndex > INACTIVE)
		{
			this.activeEntry = entryIndex;
			Debug.Log("Show tutorial: " + this.tutorialData[this.activeEntry].ID);
			// Started by name, so the delay is passed as the single object argument.
			StartCoroutine("WaitForAssistantAvailability", delay);
		}
		else
		{
			Tutorial.inProgress = false;
		}

		return true;
	}

	public void OnWindowTapped()
	{
		// Only entries dismissed by tapping end here; other mechanisms ignore the window callback.
		if (this.tutorialData[this.activeEntry].dismissMechanism == TutorialData.DismissMechanism.TapOnWindow)
		{
			this.EndTutorial();
		}
	}

	public void OnSkipped()
	{
		this.AbortTutorial();
	}

	/// <summary>
	/// Lets game code end an entry whose mechanism is Notify by passing that entry's ID; other IDs
	/// or mechanisms are ignored.
	/// </summary>
	public void Notify(string entryId)
	{
		if (!this.tutorialEnabled || this.activeEntry < 0)
		{
			return;
		}

		Debug.Log("Notify " + entryId + " activeEntry: " + this.activeEntry);
		if (this.tutorialData[this.activeEntry].dismissMechanism == TutorialData.DismissMechanism.Notify
			&& entryId.Equals(this.tutorialData[this.activeEntry].ID))
		{
			Debug.Log("Notifying " + this.tutorialData[this.activeEntry].ID);
			this.EndTutorial();
		}
	}

	public static void LoadTutorialSaveState()
	{
		// A missing key reads as 0, so every group starts enabled.
		Tutorial.saveState = PlayerPrefs.GetInt(PLAYERPREF_TUTORIAL_SAVESTATE, 0);
		Debug.Log("tutorial savestate:" + Tutorial.saveState);
	}

	public void LoadTutorialGroup(TutorialGroup id)
	{
		int bit = (int) id;
		// For GROUP_DAMAGE (2) the tested bit is 1 << 2 = 4; with saveState 5 (binary 101) that
		// bit is set and the group stays disabled.
		this.groupEnabled = (Tutorial.saveState & (1 << bit)) == 0;
		Debug.Log("Tutorial Group " + id + " enabled: " + this.groupEnabled);
	}

	public void SaveTutorialGroup(TutorialGroup id)
	{
		// Setting finished stops any later AbortTutorial from acting on this group.
		this.finished = true;
		// The group is over, so a repeated Notify finds no active entry.
		this.activeEntry = INACTIVE;
		int bit = (int) id;
		Tutorial.saveState |= (1 << bit);
		Tutorial.inProgress = false;

		// The bit is already set in memory, so the group stays off for this session even when
		// saving to PlayerPrefs is disabled.
		if (!Grid.gameAssistant.enableTutorialSaving)
		{
			return;
		}
		PlayerPrefs.SetInt(PLAYERPREF_TUTORIAL_SAVESTATE, Tutorial.saveState);
	}

	public static void ResetTutorial()
	{
		// Deleting the key and reloading resets the mask to 0, which enables every group again.
		PlayerPrefs.DeleteKey(PLAYERPREF_TUTORIAL_SAVESTATE);
		LoadTutorialSaveState();
	}

	/// <summary>
	/// When param2 is non-empty it overrides the default .25 second delay. param1 names the entry
	/// to show; otherwise the next index is used. With three entries and activeEntry 2, 3 &gt;= 3,
	/// so nothing more is shown.
	/// </summary>
	private void ShowNextTutorial(TutorialEvent tutorialEvent)
	{
		float delay = .25f;
		string entry = string.Empty;

		if (tutorialEvent.param2.GetStringValue().Length > 0)
		{
			delay = tutorialEvent.param2.GetFloatValue();
		}

		if (tutorialEvent.param1.GetStringValue().Length > 0)
		{
			entry = tutorialEvent.param1.GetStringValue();
		}
		else
		{
			if (activeEntry + 1 >= tutorialData.Length)
			{
				return;
			}

			entry = this.tutorialData[activeEntry + 1].ID;
		}

		// Reclaims the global slot, because a SaveTutorialGroupState event earlier in the same
		// post-event list may have released it.
		Tutorial.inProgress = true;
		this.ShowTutorial(entry, delay);
	}

	/// <summary>
	/// Hides the window and runs the current entry's post events in order. The foreach reads the
	/// old entry's list once, so a ShowNextMessage that changes activeEntry does not redirect the
	/// loop. A chained entry still gets Tutorial mode, because its coroutine sets it at least one
	/// frame after the None below.
	/// </summary>
	private void EndTutorial()
	{
		Grid.gameAssistant.gameAssistantWindow.Hide();
		Debug.Log("Post Events...");

		foreach (TutorialEvent e in this.tutorialData[this.activeEntry].postEvents)
		{
			if (aborted)
			{
				break;
			}
			this.PerformEvent(e);
		}
		
		Grid.gameAssistant.ActiveMode = GameAssistant.Mode.None;
	}
	
	/// <summary>
	/// Dispatches on the exact event name, and unknown names do nothing. Events backed by a
	/// delegate log an error when the slot is empty. Because the method is virtual, subclasses may
	/// override it.
	/// </summary>
	public virtual void PerformEvent(TutorialEvent myEvent)
	{
		Debug.Log("Tutorial::PerformEvent " + myEvent.eventName);

		if (myEvent.eventName.Equals("None"))
		{
			return;
		}
		if (myEvent.eventName.Equals("BlockInput"))
		{
			Grid.gameAssistant.BlockInput();
			GameInput.enabled = false;
		}
		else if (myEvent.eventName.Equals("UnblockInput"))
		{
			Grid.gameAssistant.UnblockInput();
			GameInput.enabled = true;
		}
		else if (myEvent.eventName.Equals("SlowMoThenPause"))
		{
			Grid.gameAssistant.SlowMoThenPause();
		}
		else if (myEvent.eventName.Equals("ExecuteSpecialEvent"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("ExecuteSpecialEvent: missing a target!");
				return;
			}

			string eventName = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.ExecuteSpecialEvent != null)
			{
				Grid.gameAssistant.ExecuteSpecialEvent(eventName);
			}
			else
			{
				Debug.LogError("ExecuteSpecialEvent: callback not  implemented!");
			}
		}
		else if (myEvent.eventName.Equals("HighlightSpecialObject"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("HighlightSpecialObject: missing a target!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.HighlightSpecialObject != null)
			{
				Grid.gameAssistant.HighlightSpecialObject(target);
			}
			else
			{
				Debug.LogError("HighlightSpecialObject: callback not  implemented!");
			}
		}
		else if (myEvent.eventName.Equals("EndHighlightSpecialObject"))
		{
			if (Grid.gameAssistant.EndHighlightSpecialObject != null)
			{
				Grid.gameAssistant.EndHighlightSpecialObject();
			}
			else
			{
				Debug.LogError("EndHighlightSpecialObject: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("UnPauseGame"))
		{
			if (Grid.gameAssistant.UnPauseGame != null)
			{
				Grid.gameAssistant.UnPauseGame();
			}
			else
			{
				Debug.LogError("UnPauseGame: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("PauseGame"))
		{
			if (Grid.gameAssistant.PauseGame != null)
			{
				Grid.gameAssistant.PauseGame();
			}
			else
			{
				Debug.LogError("PauseGame: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("StartCameraTour"))
		{
			if (Grid.gameAssistant.StartVirtualTour != null)
			{
				Grid.gameAssistant.StartVirtualTour();
			}
			else
			{
				Debug.LogError("StartVirtualTour: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("StopCameraTour"))
		{
			if (Grid.gameAssistant.StopVirtualTour != null)
			{
				Grid.gameAssistant.StopVirtualTour();
			}
			else
			{
				Debug.LogError("StopVirtualTour: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("ShowUIPanel"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("ShowTutorialPointer: missing a target!");
				return;
			}

			if (Grid.gameAssistant.ShowTargetUIPanel != null)
			{
				Grid.gameAssistant.ShowTargetUIPanel(myEvent.param1.GetStringValue());
			}
			else
			{
				Debug.LogError("ShowUIPanel: callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("EnableUIInteraction"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("EnableUIInteraction: missing a target!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.EnableUIInteraction != null)
			{
				Grid.gameAssistant.EnableUIInteraction(target);
			}
			else
			{
				Debug.LogError("EnableUIInteraction: callback not  implemented!");
			}

		}
		else if (myEvent.eventName.Equals("DisableUIInteraction"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("DisableUIInteraction: missing a target!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.DisableUIInteraction != null)
			{
				Grid.gameAssistant.DisableUIInteraction(target);
			}
			else
			{
				Debug.LogError("DisableUIInteraction: callback not  implemented!");
			}
		}
		else if (myEvent.eventName.Equals("EnableAllUIInteractions"))
		{
			if (Grid.gameAssistant.EnableAllUIInteractions != null)
			{
				Grid.gameAssistant.EnableAllUIInteractions();
			}
			else
			{
				Debug.LogError("EnableAllUIInteractions: callback not  implemented!");
			}
		}
		else if (myEvent.eventName.Equals("DisableAllUIInteractions"))
		{
			if (Grid.gameAssistant.DisableAllUIInteractions != null)
			{
				Grid.gameAssistant.DisableAllUIInteractions();
			}
			else
			{
				Debug.LogError("DisableAllUIInteractions: callback not  implemented!");
			}
		}
		else if (myEvent.eventName.Equals("ShowTutorialPointer"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("ShowTutorialPointer: missing a target!");
				return;
			}

			string target = myEvent.param1.GetStringValue();
			// param2 holds the pointer position as an integer cast to the enum. When showing by
			// name fails, the object found through FindTutorialEventTarget is tried instead.
			TutorialPointer.PointerPosition pos = (TutorialPointer.PointerPosition)myEvent.param2.GetIntValue();

			if (!Grid.gameAssistant.tutorialPointer.Show(target, pos))
			{
				Debug.Log("TutorialPointer::Show(): attempting to call delegate...");
				if (Grid.gameAssistant.FindTutorialEventTarget != null)
				{
					GameObject targetObject = Grid.gameAssistant.FindTutorialEventTarget(target);
					Grid.gameAssistant.tutorialPointer.Show(targetObject, pos);
				}
				else
				{
					Debug.LogError("ShowTutorialPointer: callback not  implemented!");
				}
			}
		}
		else if (myEvent.eventName.Equals("HideTutorialPointer"))
		{
			Grid.gameAssistant.tutorialPointer.Hide();
		}
		else if (myEvent.eventName.Equals("ZoomToMapObject"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("ZoomToMapObject: target is missing!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.FindTutorialEventTarget != null)
			{

				GameObject targetObject = Grid.gameAssistant.FindTutorialEventTarget(target);
			}
			else
			{
				Debug.LogError("ZoomToMapObject: FindTarget callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("GiveItem"))
		{
			
		}
		else if (myEvent.eventName.Equals("CloseFeedMenu"))
		{
			
		}
		else if (myEvent.eventName.Equals("SetHorseExpToAlmostMax"))
		{
		}
		else if (myEvent.eventName.Equals("ShowNextMessage"))
		{
			this.ShowNextTutorial(myEvent);
		}
		else if (myEvent.eventName.Equals("LoadScene"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("LoadScene: target scene is missing!");
				return;
			}
			SceneManager.LoadScene(myEvent.param1.GetStringValue());
		}
		else if (myEvent.eventName.Equals("DisableInteractable"))
		{
			// Names are split on commas without trimming, so "A, B" looks for " B" with a leading
			// space.
			string[] targets = myEvent.param1.GetStringValue().Split(',');
			if (targets.Length == 0)
			{
				Debug.LogError("DisableInteractable: no target!");
				return;
			}
			
            foreach (string target in targets)
			{
				GameObject go = GameObject.Find(target);
				if (go != null)
				{
					// Each object found must carry a Selectable for its interactable flag to be
					// set.
					go.GetComponent<UnityEngine.UI.Selectable>().interactable = false;
				}
			}
		}
		else if (myEvent.eventName.Equals("EnableInteractable"))
		{
			string[] targets = myEvent.param1.GetStringValue().Split(',');
			if (targets.Length == 0)
			{
				Debug.LogError("EnableInteractable: no target!");
				return;
			}
			
			foreach (string target in targets)
			{
				GameObject go = GameObject.Find(target);
				if (go != null)
				{
					go.GetComponent<UnityEngine.UI.Selectable>().interactable = true;
				}
			}
		}
		else if (myEvent.eventName.Equals("VignetteNewFocusTarget"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("VignetteNewFocusTarget: target is missing!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.FindTutorialEventTarget != null)
			{
				GameObject targetObject = Grid.gameAssistant.FindTutorialEventTarget(target);
				Grid.gameAssistant.FocusOnTarget(targetObject, true);
			}
			else
			{
				Debug.LogError("VignetteNewFocusTarget: FindTarget callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("VignetteChangeFocusTarget"))
		{
			if (myEvent.param1.GetStringValue().Length == 0)
			{
				Debug.LogError("VignetteNewFocusTarget: target is missing!");
				return;
			}

			string target = myEvent.param1.GetStringValue();

			if (Grid.gameAssistant.FindTutorialEventTarget != null)
			{
				GameObject targetObject = Grid.gameAssistant.FindTutorialEventTarget(target);
				Grid.gameAssistant.FocusOnTarget(targetObject, false);
			}
			else
			{
				Debug.LogError("VignetteChangeFocusTarget: FindTarget callback not implemented!");
			}
		}
		else if (myEvent.eventName.Equals("VignetteDisappear"))
		{
			Grid.gameAssistant.vignetteOverlay.Disappear();
		}
		else if (myEvent.eventName.Equals("EnablePhysicsInteractionByLayer"))
		{
		}
		else if (myEvent.eventName.Equals("DisablePhysicsInteractionByLayer"))
		{
		}
		else if (myEvent.eventName.Equals("PutObjectInLayer"))
		{
		}
		else if (myEvent.eventName.Equals("DeactivateGameObjects"))
		{
			// GameObject.Find sees only active objects, so a name that is already hidden is
			// skipped and is not cached twice.
			string[] targets = myEvent.param1.GetStringValue().Split(',');
			if (targets.Length == 0)
			{
				Debug.LogError("DeactivateGameObjects: no target!");
				return;
			}

			foreach (string target in targets)
			{
				GameObject go = GameObject.Find(target);
				if (go != null)
				{
					go.SetActive(false);
					this.deactivatedObjects.Add(go);
				}
			}
		}
		else if (myEvent.eventName.Equals("ActivateGameObjects"))
		{
			string[] targets = myEvent.param1.GetStringValue().Split(',');
			if (targets.Length == 0)
			{
				Debug.LogError("ActivateGameObjects: no target!");
				return;
			}

			foreach (string target in targets)
			{
				// Reactivates the first cached object with each name; objects stay in the cache
				// after they are reactivated.
				foreach (GameObject go in this.deactivatedObjects)
				{
					if (go.name.Equals(target))
					{
						go.SetActive(true);
						break;
					}
				}
			}
		}
		else if (myEvent.eventName.Equals("ClearGameObjectsCache"))
		{
		}
		else if (myEvent.eventName.Equals("DisableHorseInfoWindow"))
		{
		}
		else if (myEvent.eventName.Equals("EnableHorseInfoWindow"))
		{
		}
		else if (myEvent.eventName.Equals("DisableFeedChest"))
		{
		}
		else if (myEvent.eventName.Equals("EnableFeedChest"))
		{
		}
		else if (myEvent.eventName.Equals("SendMessageToGameObject"))
		{
		}
		else if (myEvent.eventName.Equals("SaveTutorialGroupState"))
		{
			// Marks the group finished partway through its events, which also clears activeEntry
			// and the global slot.
			this.SaveTutorialGroup(this.groupID);
		}
	}

	/// <summary>
	/// Always yields at least one frame, then keeps waiting while a notification holds the
	/// assistant, and only then claims Tutorial mode and schedules StartTutorial after the delay.
	/// </summary>
	private IEnumerator WaitForAssistantAvailability(float delay)
	{
		do
		{
			yield return null; // wait for one frame
		} while (Grid.gameAssistant.ActiveMode == GameAssistant.Mode.Notification);

		Grid.gameAssistant.ActiveMode = GameAssistant.Mode.Tutorial;
		Invoker.InvokeDelayed(StartTutorial, delay);
	}

	/// <summary>
	/// Runs after the delay; an abort during the delay or pre events leaves the window unshown.
	/// </summary>
	private void StartTutorial()
	{
		if (this.aborted)
		{
			return;
		}

		Tutorial.inProgress = true;
		Debug.Log("Pre events...");

		foreach (TutorialEvent e in this.tutorialData[this.activeEntry].preEvents)
		{
			if (this.aborted)
			{
				return;
			}

			this.PerformEvent(e);
		}

		// tutorial with no window, possibly just meant to call events
		if (this.tutorialData[this.activeEntry].message.Length == 0)
		{
			// With Notify, no tap can end the entry, only Notify with its ID. The change is
			// written into the entry itself, so it remains for later shows.
			this.tutorialData[this.activeEntry].dismissMechanism = TutorialData.DismissMechanism.Notify;
		}

		// The next icon is requested only for entries dismissed by tapping.
		bool hasNextIcon = this.tutorialData[this.activeEntry].dismissMechanism == TutorialData.DismissMechanism.TapOnWindow ? true : false;
		// header and message hold string IDs that are resolved through StringTable before display.
		string header = StringTable.StringById(this.tutorialData[this.activeEntry].header, 0);
		string message = StringTable.StringById(this.tutorialData[this.activeEntry].message, 0);
		// A tap routes back to OnWindowTapped, and the skip button routes to OnSkipped, which
		// aborts the whole group.
		Grid.gameAssistant.gameAssistantWindow.Show(header,
										message,
										this.OnWindowTapped,
										this.tutorialData[this.activeEntry].position,
										hasNextIcon,
										tutorialData[this.activeEntry].profileImage,
										true,
										this.OnSkipped);
	}
}
