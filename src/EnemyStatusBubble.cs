/*
 * Cycles a status icon once per second through the boosts whose flags are set; the flags are read
 * at Start to choose the first slot.
 */
using UnityEngine;

public class EnemyStatusBubble : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer icon;
	
	[SerializeField]
	private Sprite defenseUp;
	[SerializeField]
	private Sprite attackUp;	
	[SerializeField]
	private Sprite speedUp;
	
	public bool AttackUpFlag
	{
		get;
		set;
	}
	
	public bool DefenseUpFlag
	{
		get;
		set;
	}
	
	public bool SpeedUpFlag
	{
		get;
		set;
	}
	
	private int counter = 0;

	void Start ()
	{
		if (AttackUpFlag)
		{
			counter = 0;
		}
		else if (DefenseUpFlag)
		{
			counter = 1;
		}
		else if (SpeedUpFlag)
		{
			counter = 2;
		}
		
		InvokeRepeating("ShowStatus", 0f, 1f);
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// A slot whose flag is unset changes nothing, so the previous icon stays: with attack and
	/// speed set, the attack icon shows for two seconds and the speed icon for one.
	/// </summary>
	void ShowStatus()
	{
		if ((counter == 0) && AttackUpFlag)
		{
			icon.sprite = attackUp;
		}
		else if ((counter == 1) && DefenseUpFlag)
		{
			icon.sprite = defenseUp;
		}
		else if ((counter == 2) && SpeedUpFlag)
		{
			icon.sprite = speedUp;
		}
		
		counter++;
		
		if (counter > 2)
			counter = 0;
	}
}
