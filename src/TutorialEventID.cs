/*
 * Names the tutorial event types as string constants nested in Events. The items array offers a
 * subset of them, and TutorialEvent.eventName is marked with EnumString naming this type.
 */
using UnityEngine;

/// <summary>
/// Constants sit in the nested Events class, so callers write TutorialEventID.Events.X, while items
/// belongs to the outer class.
/// </summary>
public class TutorialEventID : Enumeration
{
    public class Events
    {
        // Core
        public const string None                        = "None";
        /// <summary>
        /// Each value is the constant's own name as text; a TutorialEvent stores this text in
        /// eventName, so changing a value orphans events saved with the old one.
        /// </summary>
        public const string LevelUpHorse                = "LevelUpHorse";
        public const string GiveCoins                   = "GiveCoins";
        public const string LoadScene                   = "LoadScene";
        public const string ShowNextMessage             = "ShowNextMessage";
        
        public const string GiveItem                    = "GiveItem";
        public const string CloseFeedMenu               = "CloseFeedMenu";
        public const string DeactivateBouncyButton      = "DeactivateBouncyButton";
        public const string SetHorseExpToAlmostMax      = "SetHorseExpToAlmostMax";
        public const string ActivateBouncyButton        = "ActivateBouncyButton";
        public const string DisableInteractable         = "DisableInteractable";
        public const string EnableInteractable          = "EnableInteractable";
        
        public const string ShowTutorialPointer         = "ShowTutorialPointer";
        public const string ZoomToMapObject             = "ZoomToMapObject";
        public const string VignetteNewFocusTarget      = "VignetteNewFocusTarget";
        public const string VignetteChangeFocusTarget   = "VignetteChangeFocusTarget";
        public const string VignetteDisappear           = "VignetteDisappear";
        public const string DisablePhysicsInteractionByLayer = "DisablePhysicsInteractionByLayer";
        public const string EnablePhysicsInteractionByLayer  = "EnablePhysicsInteractionByLayer";
        public const string PutObjectInLayer            = "PutObjectInLayer";
        public const string HideTutorialPointer         = "HideTutorialPointer";
        public const string DeactivateGameObjects       = "DeactivateGameObjects";
        public const string ActivateGameObjects         = "ActivateGameObjects";
        public const string ClearGameObjectsCache       = "ClearGameObjectsCache";
        
        public const string DisableHorseInfoWindow      = "DisableHorseInfoWindow";
        public const string EnableHorseInfoWindow       = "EnableHorseInfoWindow";
        public const string DisableFeedChest            = "DisableFeedChest";
        public const string EnableFeedChest             = "EnableFeedChest";
        public const string SendMessageToGameObject     = "SendMessageToGameObject";
        public const string SaveTutorialGroupState      = "SaveTutorialGroupState";
        public const string ShowUIPanel                 = "ShowUIPanel";
        public const string HideUIPanel                 = "HideUIPanel";
        public const string DisableAllUIInteractions    = "DisableAllUIInteractions";
        public const string EnableAllUIInteractions     = "EnableAllUIInteractions";
        public const string DisableUIInteraction        = "DisableUIInteraction";
        public const string EnableUIInteraction         = "EnableUIInteraction";
        public const string StartCameraTour             = "StartCameraTour";
        public const string StopCameraTour              = "StopCameraTour";
        public const string HighlightSpecialObject      = "HighlightSpecialObject";
        public const string EndHighlightSpecialObject   = "EndHighlightSpecialObject";
        public const string PauseGame                   = "PauseGame";
        public const string UnPauseGame                 = "UnPauseGame";
        public const string SlowMoThenPause             = "SlowMoThenPause";
        public const string ExecuteSpecialEvent         = "ExecuteSpecialEvent";
        public const string BlockInput                  = "BlockInput";
        public const string UnblockInput                = "UnblockInput";
    }


    /// <summary>
    /// Lists only 13 of the 46 Events constants, in an order independent of their declaration.
    /// Adding an event type to Events alone leaves it out of this array.
    /// </summary>
    public static readonly string[] items = {
        Events.None,
        Events.LoadScene,
        Events.ShowNextMessage,
        Events.ShowTutorialPointer,
        Events.HideTutorialPointer,
        Events.SaveTutorialGroupState,
        Events.HighlightSpecialObject,
        Events.EndHighlightSpecialObject,
        Events.PauseGame,
        Events.UnPauseGame,
        Events.ExecuteSpecialEvent,
        Events.BlockInput,
        Events.UnblockInput,
    };
}
