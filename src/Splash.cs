using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    //private variables
    float startTime;

    void Start()
    {
        // Timer starts after the first scene frame, so the splash shows for 3 seconds from here.
        startTime = Time.time;
        // Sounds load here so they are ready before the title scene.
        SoundManager.Initialize();
        Debug.Log(Application.persistentDataPath + "/gamesavedata.gmw");
    }

    void Update()
    {
        //move on to the title screen after the splash has been shown
        if (Time.time - startTime >= 3f)
            SceneManager.LoadScene(GameConstants.SCENE_TITLE);
    }
}
