/*
 * Exposes three scene anchors of a cart skin prefab, set in the Inspector, through read-only
 * properties for the player, the particle effects and the shell source; Start and Update are
 * empty.
 */
using UnityEngine;

public class CartSkin : MonoBehaviour
{
    [SerializeField]
    private Transform   playerAnchor;
    [SerializeField]
    private Transform   particleEffectsAnchor;
    [SerializeField]
    private Transform   shellSource;
    
    public Transform ShellSource
    {
        get { return shellSource; }
    }

    public Transform PlayerAnchor
    {
        get{ return playerAnchor; }
    }
    
    public Transform ParticleEffectsAnchor
    {
        get{ return particleEffectsAnchor; }
    }
    
    void Start ()
    {
        
    }
    
    void Update ()
    {
        
    }
}
