/*
 * Asset describing one tutorial entry: its id, header and message string-table keys, a profile
 * image, screen position, how it is dismissed, and two event arrays.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Tutorial", menuName = "Database/Tutorial Entry", order = 6)]
public class TutorialData : ScriptableObject
{
    [EnumString(typeof(TutorialEntryID))]
    public string ID;
    [EnumString(typeof(StringTable))]
    public string header;
    [EnumString(typeof(StringTable))]
    public string message;
    public Sprite profileImage;
    
    /// <summary>
    /// Count in each enum equals the number of real options, 3.
    /// </summary>
    public enum Position
    {
        Bottom,
        Middle,
        Top,
        
        Count
    }
    public Position position;
    
    public enum DismissMechanism
    {
        TapOnWindow,
        AxisInput,
        Notify,
        
        Count
    }
    public DismissMechanism dismissMechanism;
    public TutorialEvent[]  preEvents;
    public TutorialEvent[]  postEvents;
}
