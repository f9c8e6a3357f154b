/*
 * Parks discarded objects by deactivating them and destroys them all at once when PurgeGraveyard
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameObjectGraveyard : MonoBehaviour
{

    /// <summary>
    /// Created in Awake; an AddToGraveyard call before Awake would find it null.
    /// </summary>
    private List<GameObject> graveyard;
    
    public GameObject CreateObject(GameObject prefab, bool immediatelyActive)
    {
        GameObject g = Instantiate(prefab);
        g.SetActive(immediatelyActive);
        return g;
    }

    public void AddToGraveyard(GameObject g)
    {
        g.SetActive(false);
        graveyard.Add(g);
    }

    public void PurgeGraveyard()
    {
        foreach (GameObject g in graveyard)
        {
            // Skips entries already destroyed elsewhere; an object added twice is destroyed once,
            // since its second reference then compares equal to null.
            if (g != null)
            {
                Debug.Log("Destroying " + g.name);
                DestroyImmediate(g);
            }
        }

        graveyard.Clear();
    }
    
    public void Awake()
    {
        graveyard = new List<GameObject>();
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
