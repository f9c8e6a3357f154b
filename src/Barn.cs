using System.Collections.Generic;
using UnityEngine;

public class Barn : MonoBehaviour
{
    public List<GameObject> prefabResources;
    private Tutorial tutorial;

    // Start is called before the first frame update
    private void Start()
    {
        tutorial = GetComponent<Tutorial>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// The level is 1-based. Values past the list clamp to the last prefab, and a level below 1
    /// indexes out of range.
    /// </summary>
    public GameObject StealResource(int level, bool triggerTutorial = false)
    {
        if (level >= prefabResources.Count)
        {
            level = prefabResources.Count;
        }

        if (triggerTutorial && tutorial != null)
        {
            tutorial.StartTutorialSequence(2.5f);
        }

        return prefabResources[level - 1];
    }
}
