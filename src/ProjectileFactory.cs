/*
 * Instantiates a projectile prefab at spawnPosition and gives it this factory's owner. Only
 * ON_START spawns from this class, once in Start; cue and timeMarker are not read here.
 */
using UnityEngine;

public class ProjectileFactory : MonoBehaviour 
{
	public enum FactoryType
	{
		ON_START,
		ON_TIMER,
		ON_CUE
	}

	public FactoryType type;

    public bool cue { get; set; }

    public float timeMarker;

    public GameObject prefabProjectile;

    public Transform spawnPosition;

    public GameConstants.Owner owner;

    void Start () 
    {
        if(type == FactoryType.ON_START)
        	Spawn();   
    }
	
    
    void Update () 
    {

	}

	public void Spawn()
	{
		GameObject go = Instantiate(prefabProjectile,spawnPosition.position,Quaternion.identity);
		Projectile p = go.GetComponent<Projectile>();
		p.owner = owner;
	}
}
