/*
 * Hands its object to the graveyard once every listed particle system has stopped being alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneShotParticleEffect : MonoBehaviour
{
    [SerializeField] List<ParticleSystem> ps;

    public void Start() { }

    public void Update()
    {
        int particlesDone = 0;

        foreach (ParticleSystem p in ps)
        {
            // A null or destroyed entry never counts as done, so it keeps the object from ending.
            // An empty list gives 0 >= 0, which ends the object on the first frame.
            if (p)
            {
                if (!p.IsAlive())
                {
                    particlesDone++;
                }
            }
        }

        if (particlesDone >= ps.Count)
        {
            Grid.graveyard.AddToGraveyard(gameObject);
        }

    }
}
