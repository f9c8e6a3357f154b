/*
 * Copies the inspector's sorting layer name and order onto this object's Renderer every frame, so
 * runtime edits take effect immediately.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour {

    //inspector var
    public string sortingLayer;
    public int sortOrder;

    public Renderer myRenderer;

    void Start()
    {
        myRenderer = GetComponent<Renderer>();
    }


    void Update()
    {
        myRenderer.sortingLayerName = sortingLayer;
        myRenderer.sortingOrder = sortOrder;

    }




}
