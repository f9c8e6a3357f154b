/*
 * String IDs for special tutorial events; UIGameHUD compares each incoming ID against these two to
 * show or hide the swipe controls.
 */
using UnityEngine;

public class TutorialSpecialEventID : Enumeration
{
    public class EventID
    {
        public const string ShowSwipeControl    = "ShowSwipeControl";
        public const string HideSwipeControl    = "HideSwipeControl";
    }

    public static readonly string[] items = {
        EventID.ShowSwipeControl,
        EventID.HideSwipeControl,
    };
}
