/*
 * Animates a pickup orb in three phases. First it eases to a random point up and to the right of
 * where it spawned, then it pauses for a short random time. Finally it eases to a UI object found
 * by name, spawns an effect parented there and destroys itself. One SmoothDamp call moves the orb
 * in every phase; the state machine only swaps targetPosition and times the pause with
 * LevelManager.Tick.
 */
using UnityEngine;

public class PowerupChargeOrb : MonoBehaviour 
{
	private enum State
	{
		PhaseOne,
		PhaseTwo,
		PhaseThree
	}
	public PowerupData Properties { get; set; }
	
	[SerializeField]private string targetUIName;
	[SerializeField]private GameObject prefabUIEffect;
	private Vector3 targetPosition;
	/// <summary>
	/// Start replaces this default with a random wait between 0.09 and 0.3.
	/// </summary>
	private float phaseTwoWait = 0.25f;
	private const float MAX_DISTANCE = 50;
	private const float MIN_DISTANCE = 25;
	private const float MIN_SPEED = 100;
	private const float MAX_SPEED = 500;
	private Vector3 velocity = Vector3.zero;
	private float waitTimer;
	TrailRenderer trail;
	Transform targetUI;
	UIPowerPanel powerPanel;
	
	State state;
	
	void Start () 
	{
        powerPanel = GameObject.Find("panel_power_t2").GetComponent<UIPowerPanel>();

        trail = GetComponent<TrailRenderer>();

        if(trail != null)
        {
        	// The trail is drawn on the HUD sorting layer at order -2.
        	trail.sortingLayerName = "HUD";
        	trail.sortingOrder = -2;
        }

        state = State.PhaseOne;
        // Both offsets fall in 25..50, so the first stop is between (25,25) and (50,50) from the
        // spawn position.
        float x = Random.Range(MIN_DISTANCE,MAX_DISTANCE);
        float y = Random.Range(MIN_DISTANCE,MAX_DISTANCE);

        targetPosition = transform.position + new Vector3(x,y);

        phaseTwoWait = Random.Range(0.09f,0.3f);

        SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP,0.5f);
	}
	
	void Update () 
	{
		// velocity persists across frames and phases, so the turn from the first stop toward the
		// UI target is smoothed rather than abrupt.
		transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, 0.2f);

		switch(state)
        {
           	case State.PhaseOne:
           	// Coming within 1 unit counts as arrival; the tick at that moment starts the pause.
           	if(Vector3.Distance(transform.position,targetPosition) < 1)
           	{	
           		waitTimer = LevelManager.Tick;
           		state = State.PhaseTwo;
           	}
           	break;

           	case State.PhaseTwo:
           	// With phaseTwoWait 0.2 and arrival at tick 10.0, the orb heads for the UI at tick
           	// 10.2 or later.
           	if(LevelManager.Tick - waitTimer >= phaseTwoWait)
           	{
				state = State.PhaseThree;
				// The UI position is read once at this switch, and the effect spawned on arrival
				// is parented to this same transform.
				targetUI = GameObject.Find(targetUIName).transform;
	           	targetPosition =  targetUI.position;

	           	Debug.Log("Target position of " + targetUIName + ": " + targetPosition);
           	}
           	break;

           	case State.PhaseThree:
           	if(Vector3.Distance(transform.position,targetPosition) < 1)
           	{
           		Instantiate(prefabUIEffect,targetPosition,Quaternion.identity,targetUI);
				
				SoundManager.PlaySfx(SoundManager.SfxIndex.CHARGE_UP,0.5f);
	           	Destroy(gameObject);

           	}
           	break;

        }	
	}
}
