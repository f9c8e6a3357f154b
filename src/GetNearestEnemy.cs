/*
 * Tracks enemies whose colliders are inside this object's 2D trigger and reports the closest one.
 * Entering the trigger adds a living enemy once and leaving removes it, Update prunes dead or
 * inactive entries, and Get scans what remains.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class GetNearestEnemy : MonoBehaviour {

    private List<Enemy> objectsCache;

    void Start() {
        objectsCache = new List<Enemy>();
    }

    void Update() {
        if (objectsCache != null) {
            foreach (Enemy _enemy in objectsCache) {
                if (_enemy.collideablePart.life == 0 || !_enemy.gameObject.activeInHierarchy) {
                    // Only one entry is removed per frame, and the break leaves the loop because
                    // enumerating a List after Remove throws.
                    objectsCache.Remove(_enemy);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest active cached enemy, measured from this object's position rather than
    /// from current, and skips the enemy that owns current; returns null when none qualifies.
    /// </summary>
    public Transform Get(GameObject current) {
        Transform nearest = null;

        float minDist = Mathf.Infinity;

        Vector3 currentPos = transform.position;

        Enemy currentEnemy = null;
        if (current != null) {
            currentEnemy = current.GetComponentInParent<Enemy>();
        }

        foreach (Enemy enemy in objectsCache) {

            if (enemy.gameObject.activeInHierarchy && !enemy.Equals(currentEnemy)) {
                Transform t = enemy.transform;
                float dist = Vector3.Distance(t.position, currentPos);
                if (dist < minDist) {
                    nearest = t;
                    minDist = dist;
                }
            }
        }

        return nearest;
    }

    void OnTriggerEnter2D(Collider2D other) {
        Enemy _enemy = other.GetComponentInParent<Enemy>();
        // The Contains check stops an enemy with several colliders from being listed twice.
        if (_enemy != null && _enemy.collideablePart.life > 0 && !objectsCache.Contains(_enemy)) {
            objectsCache.Add(_enemy);
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        Enemy _enemy = other.GetComponentInParent<Enemy>();
        if (_enemy != null) {
            objectsCache.Remove(_enemy);
        }
    }
}
