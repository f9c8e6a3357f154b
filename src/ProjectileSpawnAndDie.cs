/*
 * Projectile that returns itself to the graveyard duration seconds after Start.
 */
using UnityEngine;

public class ProjectileSpawnAndDie : Projectile 
{
	[SerializeField]private float duration;

	void Start () 
	{
		Invoke("Die",duration);
	}
	
	void Update () 
	{
		
	}

	void Die()
	{
		Grid.graveyard.AddToGraveyard(gameObject);
	}
}
