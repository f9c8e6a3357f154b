/*
 * Places one shared pointer object beside a scene object. Show finds or takes a target, reparents
 * tutorialPointer under the anchor chosen by the PointerPosition, activates it, and moves that
 * anchor to the target's screen point. That point comes from the first of a 2D collider, 3D
 * collider, RectTransform or sprite renderer found on the target, otherwise from its transform
 * position. Hide only deactivates the pointer, and the anchor stays where it was.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour
{
    public enum PointerPosition
    {
        Top,
        Bottom,
        Left,
        Right,
    };

    /// <summary>
    /// Indexed by the PointerPosition value cast to int, so it needs at least four entries, in the
    /// order Top, Bottom, Left, Right.
    /// </summary>
    [UnityEngine.SerializeField] private RectTransform[]     anchorPoints;
    public GameObject tutorialPointer;
	
    public bool Show(string objectName, PointerPosition position)
    {
        // GameObject.Find matches by name, finds only active objects, and returns one match if
        // several share the name.
        GameObject g = GameObject.Find(objectName);
        if (g == null)
        {
            UnityEngine.Debug.Log("TutorialPointer::Show(): Target game object name not found");
            return false;
        }

        Show(g, position);
        return true;
    }

    public void Show(GameObject g, PointerPosition position)
    {
        Collider2D col2D;
        Collider col;
        RectTransform rt;
        SpriteRenderer sp;

        col2D = g.GetComponentInChildren<Collider2D>();
        col = g.GetComponentInChildren<Collider>();
        rt = g.GetComponent<RectTransform>();
        sp = g.GetComponentInChildren<SpriteRenderer>();

        // Passing false for worldPositionStays keeps the pointer's local offset relative to the
        // anchor, so moving the anchor below carries the pointer with it.
        tutorialPointer.transform.SetParent(anchorPoints[(int)position], false);
        tutorialPointer.SetActive(true);

        if (col2D != null)
        {
            Debug.Log("collider2D");
            // Aims above the collider at its top edge plus half its height; a collider spanning y
            // 0 to 2 gives y 3.
            anchorPoints[(int)position].transform.position = Camera.main.WorldToScreenPoint(new Vector3(col2D.bounds.center.x, col2D.bounds.max.y + (col2D.bounds.size.y / 2.0f), col2D.bounds.center.z));
        }
        else if (col != null)
        {
            Debug.Log("collider");
            anchorPoints[(int)position].transform.position = Camera.main.WorldToScreenPoint(new Vector3(col.bounds.center.x, col.bounds.max.y, col.bounds.center.z));
        }
        else if (rt != null)
        {
            Debug.Log("recttransform");
            // For UI elements the RectTransform position is converted directly without bounds, so
            // the anchor lands on the element's pivot.
            Vector2 v = RectTransformUtility.WorldToScreenPoint(Camera.main, rt.position);    
            anchorPoints[(int)position].transform.position = v;
        }
        else if (sp != null)
        {
            Debug.Log("spriterenderer");
            anchorPoints[(int)position].transform.position = Camera.main.WorldToScreenPoint(new Vector3(sp.bounds.center.x, sp.bounds.max.y, g.transform.position.z));
        }
        else
        {
            Debug.Log("default location");
            anchorPoints[(int)position].transform.position = Camera.main.WorldToScreenPoint(g.transform.position);
        }
    }

    public void Hide()
    {
        tutorialPointer.SetActive(false);
    }
}
