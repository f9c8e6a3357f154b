/*
 * A power-up that drifts down under a parachute and is collected when its parachute is
 * deactivated. Its behaviour follows the tag of the animator's current state. Collecting it spawns
 * charge orbs, and 1.5 seconds later it is assigned to slot 0 of the power panel. Enemy shots turn
 * it into the next power-up in parent's list, and touching the ground or leaving the bottom of the
 * screen sends it to the graveyard.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PowerUp : MonoBehaviour {

    public PowerupData properties;
    public GameObject prefabParachute;
    public Transform parachuteMarker;
    public SpriteRenderer spriteRender;
    public GameObject prefabEffectPuff;

    /// <summary>
    /// Set before Start runs, because Start reads parent.powerUpList at powerUpDataIndex to choose
    /// the sprite.
    /// </summary>
    public PowerupManager parent { get; set; }
    public int powerUpDataIndex { get; set; }
    
    private Parachute parachute;
    private int powerSlot;

    private Animator animator;
    private AnimatorStateInfo aInfo;
    private static string ANIM_STRING_PARACHUTE = "PARACHUTE";
    private static string ANIM_STRING_CAPTURED = "CAPTURED";
    private static string ANIM_STRING_INVISIBLE = "INVISIBLE";
    private static string ANIM_STRING_HIT = "HIT";

    new private Rigidbody2D rigidBody;
    private static int MIN_INDEX = 0;
    private static int MAX_INDEX = 3;
    private bool isCaptured = false;
    private bool isAssigned = false;
    private UIPowerPanel powerPanel;
    private GameObject puffEffect;
    private AudioSource audioSource;

    private int powerUpChargeOrbCount;

    void Start () {
        audioSource = this.GetComponent<AudioSource>();
        // Initialize animator.
        animator = this.GetComponent<Animator>();

        // Initialize rigidbody2D.
        rigidBody = this.GetComponent<Rigidbody2D>();

        // Initialize powerpanel
        GameObject temp = GameObject.Find("panel_power_t2");
        // Looks the panel up by object name; the capture path calls AssignPower on it.
        powerPanel = temp.GetComponent<UIPowerPanel>();

        // Instantiate a parachute.
        temp = Object.Instantiate(prefabParachute, parachuteMarker.position, Quaternion.identity);
        parachute = temp.GetComponent<Parachute>();

        // Make parachute a child of PowerUp.
        parachute.transform.parent = this.parachuteMarker;

        spriteRender.sprite = parent.powerUpList[powerUpDataIndex].inGame;
        // The puff is created once here but stays inactive until a ground landing moves it into
        // place and turns it on.
        puffEffect = Grid.graveyard.CreateObject(prefabEffectPuff, false);

        powerUpChargeOrbCount = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;
    }

    void Update () {

        aInfo = animator.GetCurrentAnimatorStateInfo(0);

        if(aInfo.IsTag(ANIM_STRING_PARACHUTE))
        {
            // An inactive parachute while still falling counts as a catch. isCaptured makes this
            // fire once and also makes OnTriggerEnter2D ignore later hits.
            if(parachute.gameObject.activeInHierarchy == false && isCaptured == false) {

                animator.SetTrigger(ANIM_STRING_CAPTURED);
                SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP);
                isCaptured = true;

            } else if (this.transform.position.y < CameraControls.screenLowerLeft.y) {
                Grid.graveyard.AddToGraveyard(this.gameObject);
            }
        }
        else if(aInfo.IsTag(ANIM_STRING_CAPTURED))
        {
            rigidBody.velocity = Vector2.zero;
            rigidBody.isKinematic = true;

            // The CAPTURED state lasts several frames, so isAssigned limits the orb spawning and
            // the delayed assignment to a single run.
            if (isAssigned == false)
            {
                properties = parent.powerUpList[powerUpDataIndex];

                if (properties.type == PowerupData.POWERUP_TYPE.OFFENSIVE)
                {
                    // The orb count comes from the player's stats for that type and replaces the
                    // default set in Start; a count of 0 spawns no orbs.
                    powerUpChargeOrbCount = GlobalData.PlayerStats.offensivePowerUpOrbCount;
                    for (int i = 0; i < powerUpChargeOrbCount; i++)
                    {
                        Object.Instantiate(Grid.prefabFactory.powerUpChargeOrbOffensive, this.transform.position, Quaternion.identity);
                    }
                }
                else if (properties.type == PowerupData.POWERUP_TYPE.DEFENSIVE)
                {
                    powerUpChargeOrbCount = GlobalData.PlayerStats.defensivePowerUpOrbCount;
                    for (int i = 0; i < powerUpChargeOrbCount; i++)
                    {
                        Object.Instantiate(Grid.prefabFactory.powerUpChargeOrbDefensive, this.transform.position, Quaternion.identity);
                    }
                }

                Invoke("AssignPowerUp", 1.5f);
                isAssigned = true;
            }
        }
        else if (aInfo.IsTag(ANIM_STRING_INVISIBLE)) 
        {
            Grid.graveyard.AddToGraveyard(this.gameObject);
        } 
    }

    private void AssignPowerUp()
    {
        // Always fills slot 0 of the panel; nothing here uses powerSlot.
        powerPanel.AssignPower(properties, 0);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isCaptured == true)
        {
            return;
        }

        // Looks up the parent chain, so a collider on a child of the projectile also counts.
        Projectile projectile = other.gameObject.GetComponentInParent<Projectile>();
        if (projectile != null)
        {
            if (projectile.owner == GameConstants.Owner.ENEMY)
            {
                animator.SetTrigger(ANIM_STRING_HIT);
                SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB,audioSource);
                ChangePowerUp();
            }
        }

        // Runs even if a projectile was handled above. A landed power-up is never collected: it
        // frees its parachute, shows the puff and goes to the graveyard.
        if (other.CompareTag("GROUND"))
        {
            rigidBody.velocity = Vector2.zero;
            rigidBody.isKinematic = true;
            transform.position = new Vector3(this.transform.position.x, other.transform.position.y, this.transform.position.z);
            
            if (parachute != null)
            {
                parachute.FlyAway();
            }

            puffEffect.transform.position = this.transform.position;
            puffEffect.SetActive(true);
            Grid.graveyard.AddToGraveyard(gameObject);
        }
    }

    private void ChangePowerUp()
    {
        // Steps to the next entry and wraps at POWER_LOADOUT_COUNT; with a count of 4, index 3
        // goes back to 0.
        powerUpDataIndex += 1;

        if (powerUpDataIndex >= GameConstants.POWER_LOADOUT_COUNT)
        {
            powerUpDataIndex = MIN_INDEX;
        }

        spriteRender.sprite = parent.powerUpList[powerUpDataIndex].inGame;
    }
}
