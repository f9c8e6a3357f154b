/*
 * Component with a settable IsActive flag; Start and Update are empty.
 */
using UnityEngine;

public class GridComponent : MonoBehaviour
{
    public bool IsActive{ get; set;}

	void Start()
    {
        
	}
	
	void Update()
    {
        
	}
}
