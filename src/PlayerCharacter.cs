/*
 * Holds editor-assigned references to the player's staff effect animator, the confuse and blind UI
 * animators and the bullet spawn point. Read-only properties expose them so other code can use
 * them without replacing them.
 */
using UnityEngine;

public class PlayerCharacter : MonoBehaviour
{
    [SerializeField]
    private Animator staffEffect;
    [SerializeField]
    private Animator uiConfuse;
    [SerializeField]
    private Animator uiBlind;
    [SerializeField]
    private Transform bulletSource;

    public Transform BulletSource
    {
        get
        {
            return bulletSource;
        }
    }

    public Animator StaffEffect
    {
        get
        {
            return staffEffect;
        }
    }

    public Animator UiConfuse
    {
        get
        {
            return uiConfuse;
        }
    }

    public Animator UiBlind
    {
        get
        {
            return uiBlind;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
