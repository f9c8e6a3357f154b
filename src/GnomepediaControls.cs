/*
 * Runs the Gnomepedia info panel. Thumbnails pass enemy data to UpdateInfo, which fills the name,
 * score, speed, description and special-ability icons, or shows question marks for locked enemies.
 * Thumbnails also set ScrollPosition and AutoScroll, and Update then eases the content container
 * toward that target each frame. Update also re-enables the content container once the panel
 * animator is idle, and closes the panel on the cancel button. Show and Hide play a sound and hand
 * off to the required UIPanelAnimator, which Awake caches before any Update uses it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UIPanelAnimator))]
public class GnomepediaControls : MonoBehaviour, IPointerDownHandler
{
    public ScrollRect scrollRect;
    public RectTransform contentContainer;

    public Text infoName;
    public Text infoSpeed;
    public Text infoScore;
    public Text infoDescription;
    /// <summary>
    /// Indexed by the EnemySpecials values, so it needs at least five entries in the enum's order:
    /// steals, aggressive, builder, shielded, armoured.
    /// </summary>
    public GameObject[] infoSpecialsIcons;

    private const float SCROLL_TIME = 0.2f;
    private UIPanelAnimator panel;

    /// <summary>
    /// COUNT equals the number of specials before it (five) and has no icon of its own.
    /// </summary>
    public enum EnemySpecials{
        STEALS,
        AGGRESSIVE,
        BUILDER,
        SHIELDED,
        ARMOURED,
        COUNT
    }

    /// <summary>
    /// Target localPosition for the content container, written by a thumbnail when it is selected.
    /// </summary>
    public Vector3 ScrollPosition { get; set; }

    public bool AutoScroll { get; set; }

    void Awake()
    {
        panel = GetComponent<UIPanelAnimator>();
    }

    void Update()
    {
        // The content is switched back on only after the panel animator reports idle.
        if (!contentContainer.gameObject.activeInHierarchy && panel.IsIdle)
        {
            contentContainer.gameObject.SetActive(true);
        }

        if (AutoScroll)
        {
            // With t fixed at 0.2, each frame covers a fifth of the remaining gap, so 100 units
            // becomes 80, then 64. The speed therefore depends on frame rate.
            contentContainer.localPosition = Vector3.Lerp(contentContainer.localPosition, ScrollPosition, SCROLL_TIME);
            // Auto scroll stops within 0.01 units, since the fractional step can stall just short
            // of the target. Earlier, a pointer press or a drag clears it.
            if (Vector3.Distance(contentContainer.localPosition, ScrollPosition) < 0.01f)
            {
                AutoScroll = false;
            }
        }

        if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
        {
            // Invoke calls the method by its name string, so renaming OnClick_Close would silently
            // break the cancel button.
            Invoke("OnClick_Close", 0);
        }
    }

    public void UpdateInfo(EnemyData data)
    {
        // The lock key is the enemy type cast to int, the same key the thumbnails use.
        if (GlobalData.Gnomepedia.IsLocked((int)data.enemyType))
        {
            infoName.text = "???";
            infoScore.text = "???";
            infoSpeed.text = "???";
            infoDescription.text = "???";

            infoSpecialsIcons[(int)EnemySpecials.STEALS].SetActive(false);
            infoSpecialsIcons[(int)EnemySpecials.AGGRESSIVE].SetActive(false);
            infoSpecialsIcons[(int)EnemySpecials.BUILDER].SetActive(false);
            infoSpecialsIcons[(int)EnemySpecials.ARMOURED].SetActive(false);
            infoSpecialsIcons[(int)EnemySpecials.SHIELDED].SetActive(false);
        }
        else {
            infoName.text = data.name;
            infoScore.text = data.score.ToString();
            infoSpeed.text = EnemySpeedToString(data.speed);
            infoDescription.text = StringTable.StringById(data.descriptionTextID);

            infoSpecialsIcons[(int)EnemySpecials.STEALS].SetActive(data.resourceDamage > 0);
            // Either attack mode, in the air or on the ground, is enough to show the aggressive
            // icon.
            infoSpecialsIcons[(int)EnemySpecials.AGGRESSIVE].SetActive(data.attackSettings.attackInAir || data.attackSettings.attackInGround);
            infoSpecialsIcons[(int)EnemySpecials.BUILDER].SetActive(data.buildSettings.builder);
            // Armoured means more than one life: life 2 shows the icon, life 1 does not.
            infoSpecialsIcons[(int)EnemySpecials.ARMOURED].SetActive(data.life > 1);
            infoSpecialsIcons[(int)EnemySpecials.SHIELDED].SetActive(data.shielded);
        }
    }

    /// <summary>
    /// Maps each speed to a localized string. Any value not matched falls through to an unlocalized
    /// literal.
    /// </summary>
    public static string EnemySpeedToString(EnemyData.EnemySpeed speed)
    {
        switch (speed)
        {
            case EnemyData.EnemySpeed.FAST:
                return StringTable.StringById("ID_FAST");
            case EnemyData.EnemySpeed.NORMAL:
                return StringTable.StringById("ID_NORMAL");
            case EnemyData.EnemySpeed.SLOW:
                return StringTable.StringById("ID_SLOW");
            case EnemyData.EnemySpeed.VERY_FAST:
                return StringTable.StringById("ID_VERY_FAST");
            case EnemyData.EnemySpeed.VERY_SLOW:
                return StringTable.StringById("ID_VERY_SLOW");
        };
        return "Unknown";
    }

    public void OnClick_Close()
    {
        Hide();
    }

    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        // Any press on the panel cancels auto scroll, so the user's own scrolling wins.
        AutoScroll = false;
    }

    #endregion

    public void Show()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.DIALOG_POP, 0.5f);
        panel.Show();
    }

    public void Hide()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        panel.Hide();
    }
}
