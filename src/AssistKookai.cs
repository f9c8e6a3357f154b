/*
 * Trap-throwing assist that keeps at most one of its traps on the field at a time. Update fires
 * the "THROW" animation only when no tracked trap remains and both ammo and cooldown allow it.
 * ThrowProjectile spawns the trap, subscribes to its disable event and lobs it with an impulse.
 * TrapDisabled removes the trap from the list, which lets the next throw happen.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssistKookai : AssistUpgrade
{
    private List<GameObject> trapsActive;
    private int trapsActiveCount;

    // Start is called before the first frame update
    private void Start()
    {
        base.Start();
        trapsActive = new List<GameObject>();
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();

        // An empty trapsActive list is what gates the throw, so a trap that never raises
        // trapDisable blocks all further throws.
        if (IsActive() && trapsActive.Count == 0 && ammo > 0 && LevelManager.Tick - timer >= cooldown)
        {
            ammo--;
            animator.SetTrigger("THROW");
            timer = LevelManager.Tick;
        }
    }

    private void TrapDisabled(GameObject g)
    {
        trapsActive.Remove(g);
    }

    /// <summary>
    /// The arrow is marked as player-owned before it receives the target.
    /// </summary>
    public override void ThrowProjectile()
    {
        GameObject proj = Instantiate(projectilePrefab, projectileSource.position, Quaternion.identity);
        // Subscribing before the trap is added to the list means the trap's disable event will
        // remove this same object.
        proj.GetComponent<PlayerTrap>().trapDisable += TrapDisabled;
        trapsActive.Add(proj);

        Projectile p = proj.GetComponent<Projectile>();
        p.owner = GameConstants.Owner.PLAYER;
        // The impulse pushes the trap left and slightly upward.
        Vector2 force = new Vector2(-80, 30);
        p.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
    }
}
