/*
 * Rewrites the attached Text every frame with the current score from LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour 
{
	Text score;
	void Start () 
	{
		score = GetComponent<Text>();
	}
	
	void Update () 
	{
        score.text = "Score:  " + LevelManager.GetScore();
	}
}
