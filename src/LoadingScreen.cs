using UnityEngine;

/// <summary>
/// Toggles the loading overlay; LevelManager hides it on level start and shows it before changing
/// scenes.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	public GameObject screen;

	public void Show()
	{
		screen.SetActive(true);
	}

	public void Hide()
	{
		screen.SetActive(false);
	}


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
