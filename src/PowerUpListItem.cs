using UnityEngine;

/// <summary>
/// List item that adds nothing to UIListItem behaviour.
/// </summary>
public class PowerUpListItem : UIListItem
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    override protected void Update()
    {
        base.Update();
    }
}
