/*
 * Drives a shield's lifetime through its Animator. It waits for an animation state tagged VISIBLE,
 * then stays until its Collideable's life is 0, an optional duration elapses, or Disappear is
 * called. It then fires the matching trigger, waits for a state tagged INVISIBLE and returns
 * itself to the graveyard. HIT is never entered here.
 */
using UnityEngine;

public class ProtectiveShield : MonoBehaviour 
{
	private enum State
	{
		APPEAR,
		VISIBLE,
		HIT,
		DISAPPEAR,
		INVISIBLE
	}

	[SerializeField]private float duration;

	[SerializeField]private Collideable collideable;

	private Animator animator;

	private float timer;

	private State state;

	private bool disappear;

	void Start () 
	{
		animator = GetComponent<Animator>();
		state = State.APPEAR;
	}
	
	void Update () 
	{
		AnimatorStateInfo a = animator.GetCurrentAnimatorStateInfo(0);

		switch (state)
		{
			case State.APPEAR:
			if(a.IsTag("VISIBLE"))
			{
				state = State.VISIBLE;

				if(duration > 0)
				{
					timer = 0;
					// Timer ticks every second starting one second after the shield becomes
					// visible. timer rises by whole seconds clamped to duration, so a duration of
					// 3.5 ends after 4 ticks.
					InvokeRepeating("Timer",1f,1f);
				}
			}
			break;

			case State.VISIBLE:
			// A depleted Collideable is checked first, so it plays DESTROY rather than DISAPPEAR.
			if(collideable.life==0)
			{
				state = State.DISAPPEAR;
				animator.SetTrigger("DESTROY");
			}
			else
			if(duration>0 && timer >= duration)
			{
				CancelInvoke("Timer");
				state = State.DISAPPEAR;
				animator.SetTrigger("DISAPPEAR");
			}
			else
			if(disappear == true)
			{
				state = State.DISAPPEAR;
				animator.SetTrigger("DISAPPEAR");
			}
			break;

			case State.DISAPPEAR:
			if(a.IsTag("INVISIBLE"))
			{
				state = State.INVISIBLE;
			}
			break;

			case State.INVISIBLE:
			Grid.graveyard.AddToGraveyard(gameObject);

			break;

		}

	}

	void Timer()
	{
		timer = Mathf.Clamp(timer+=1,0,duration);
	}

	public void Disappear()
	{
		disappear = true;
	}
}
