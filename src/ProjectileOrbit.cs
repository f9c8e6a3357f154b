/*
 * Keeps this object circling a center transform at a fixed radius.
 */
using UnityEngine;

public class ProjectileOrbit : MonoBehaviour
{
	[SerializeField]private Transform center;
    Vector3 desiredPosition;
    [SerializeField]private float radius = 10;

    [SerializeField]public float radiusSpeed = 0.75f;

    [SerializeField]public float rotationSpeed = 80.0f;

    void Start()
    {
        // Start moves the center transform itself radius units to the left (with radius 10, by
        // (-10,0,0)). It then snaps this object onto the circle around the new center.
        center.position += Vector3.left * radius;

        transform.position = (transform.position - center.position).normalized * radius + center.position;

    }
    void Update()
    {
        // Rotates around the Z axis at rotationSpeed degrees per second, then eases back onto the
        // radius at radiusSpeed units per second to correct drift, facing that point.
        transform.RotateAround (center.position, Vector3.forward, rotationSpeed * Time.deltaTime);

        desiredPosition = (transform.position - center.position).normalized * radius + center.position;
        transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);

        transform.LookAt(desiredPosition);
    }
}
