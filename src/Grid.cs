/*
 * Publishes shared services as static fields. On Awake it takes each service from the first
 * matching component on this object or its children, sets isAvailable, and keeps the object alive
 * across scene loads.
 */
using UnityEngine;

/// <summary>
/// Service locator for the shared objects that live from the splash scene on.
/// Awake fills the static members from the components on this object and its children.
/// </summary>
public class Grid : MonoBehaviour
{
    public static DataFactory dataFactory;
    public static UIDialogBox dialogBox;
    public static FloatyTextManager floatyTextManager;
    public static GameAssistant gameAssistant;
    public static GameObjectGraveyard graveyard;
    public static UILevelSummary levelSummary;
    public static LoadingScreen loadingScreen;
    public static PauseMenu pauseMenu;
    public static PrefabFactory prefabFactory;
    public static UIRewardBox rewardBox;
    public static TutorialControls tutorialControl;
    public static UIContinue uiContinue;
    /// <summary>
    /// Stays false until Awake has filled the fields, so callers can check it before use.
    /// </summary>
    public static bool isAvailable;

    void Awake()
    {
        dataFactory = Find<DataFactory>();
        dialogBox = Find<UIDialogBox>();
        floatyTextManager = Find<FloatyTextManager>();
        gameAssistant = Find<GameAssistant>();
        graveyard = Find<GameObjectGraveyard>();
        levelSummary = Find<UILevelSummary>();
        loadingScreen = Find<LoadingScreen>();
        pauseMenu = Find<PauseMenu>();
        prefabFactory = Find<PrefabFactory>();
        rewardBox = Find<UIRewardBox>();
        tutorialControl = Find<TutorialControls>();
        uiContinue = Find<UIContinue>();
        isAvailable = true;
        // Without this, the next scene load would destroy every service the static fields point
        // to.
        DontDestroyOnLoad(gameObject);
    }

    T Find<T>() where T : Component
    {
        // Passing true also finds components on inactive children. The result is null if none is
        // found.
        T[] found = GetComponentsInChildren<T>(true);
        return found.Length > 0 ? found[0] : null;
    }
}
