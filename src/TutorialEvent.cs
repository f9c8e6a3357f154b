/*
 * A serializable record of one tutorial event, holding an eventName picked from TutorialEventID
 * and four string parameters that convert their text on demand.
 */
using UnityEngine;

[System.Serializable]
public class TutorialEvent
{
    [EnumString(typeof(TutorialEventID))]
    public string       eventName;
    public Parameter    param1;
    public Parameter    param2;
    public Parameter    param3;
    public Parameter    param4;

    [System.Serializable]
    public class Parameter
    {
        public string value;

        public int GetIntValue()
        {
            // Convert.ToInt32 returns 0 for null, throws FormatException for text such as "1.5",
            // and parses using the current culture.
            return System.Convert.ToInt32(value);
        }

        public string GetStringValue()
        {
            return value;
        }

        public float GetFloatValue()
        {
            return System.Convert.ToSingle(value);
        }
    }
}
