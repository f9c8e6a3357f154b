/*
 * On Start, zeroes LevelManager.Tick, then initializes strings, sound, global data and maps in
 * that order.
 */
using UnityEngine;

public class GridInitialize : MonoBehaviour
{
	void Start()
    {
        // Não mexe na ordem
        LevelManager.Tick = 0;
        StringTable.Initialize();
        SoundManager.Initialize();
        GlobalData.Initialize();
        MapTable.Initialize();
	}
	
	void Update()
    {
		
	}
}
