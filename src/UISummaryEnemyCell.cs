/*
 * Holds one enemy type's counted kills and total for the level summary. Start shows a "000/total"
 * placeholder, and ShowCount later replaces it with the real figures, such as "7/12".
 */
using UnityEngine;
using UnityEngine.UI;

public class UISummaryEnemyCell : MonoBehaviour
{
	public Image imageIcon;
	public Text textCount;

	public Sprite icon { get; set; }
	public int count { get; set; }
	public int total { get; set; }
    public GlobalData.Gnomepedia.EnemyType enemyType { get; set; }

	// Use this for initialization
	void Start () {
		ShowTotal();
	}
	
	void Update () {
	}

	public void IncrementTotal()
	{
		total++;
	}

	public void IncrementCount()
	{
		count++;
	}

	public void ShowIcon()
	{
		imageIcon.sprite = icon;
	}

	public void ShowTotal()
	{
		textCount.text = "000/" + total;
	}

	public void ShowCount()
	{
		textCount.text = count + "/" + total;
	}
}
