using UnityEngine;

/// <summary>
/// Forwards a fixed entry ID to a tutorial, for hooking up to UI events in the inspector.
/// </summary>
public class TutorialNotifier : MonoBehaviour
{
    [UnityEngine.SerializeField] private Tutorial                                       targetTutorial;
    [UnityEngine.SerializeField][EnumString(typeof(TutorialEntryID))] private string    targetEntry;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    /// <summary>
    /// Both serialized fields must be set, because targetTutorial is used without a null check.
    /// </summary>
    public void Notify()
    {
        targetTutorial.Notify(targetEntry);
    }
}
