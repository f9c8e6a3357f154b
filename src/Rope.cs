/*
 * Tracks a rope's height between its starting y and a vanishing point and hides child segments
 * above that point. Update sets canGoUp, canGoDown and the distances to both bounds for other code
 * to read; it never moves the rope.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rope : MonoBehaviour
{
    public bool canGoUp { get; set; }

    public bool canGoDown { get; set; }

    public float distanceFromMax { get; set; }

    public float distanceFromMin { get; set; }

    public Transform vanishingPoint;

    public float maxDistance;
    private float pointZero;

    private int segmentCount;

    private List<Transform> ropeSegments;

    void Start()
    {
        pointZero = transform.position.y;
        segmentCount = transform.childCount;
        // GetComponentsInChildren includes the rope's own transform first; removing index 0 leaves
        // only descendants to toggle.
        ropeSegments = new List<Transform>(GetComponentsInChildren<Transform>());
        ropeSegments.RemoveAt(0);
        canGoUp = false;
        canGoDown = true;

        // This is positive when the vanishing point sits above the starting height.
        maxDistance = vanishingPoint.position.y - pointZero;
    }

    void Update()
    {
        foreach (Transform t in ropeSegments)
        {
            if (t.position.y > vanishingPoint.position.y)
            {
                t.gameObject.SetActive(false);
            }
            else
            {
                t.gameObject.SetActive(true);
            }
        }

        // With a start at 0 and the vanishing point at 200: at y 250 only canGoDown is true, at y
        // -10 only canGoUp is true, and at y 100 both are false.
        if (transform.position.y >= vanishingPoint.position.y)
        {
            canGoDown = true;
        }
        else
        {
            canGoDown = false;
        }

        if (transform.position.y <= pointZero)
        {
            canGoUp = true;
        }
        else
        {
            canGoUp = false;
        }

        // Both distances are absolute, so they never go negative on either side of a bound.
        distanceFromMax = Mathf.Abs(transform.position.y - vanishingPoint.position.y);
        distanceFromMin = Mathf.Abs(transform.position.y - pointZero);
    }

}
