/*
 * Reward popup that shows an amount and grows from zero scale to full size. Setting Amount updates
 * the text. Hide collapses the popup and clears Visible. Show starts a smooth grow in Update,
 * which sets Visible once the scale reaches one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusReward : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private int amount;
    public int Amount
    {
        get
        {
            return amount;
        }

        set
        {
            amount = value;
            // The label changes only through this setter, so writing the field directly would
            // leave the text stale.
            text.text = value.ToString();
        }
    }

    private bool show;
    /// <summary>
    /// This is distinct from show: Visible becomes true only after the grow finishes, while show
    /// marks that it is in progress.
    /// </summary>
    public bool Visible { get; set; }

    private Vector3 velocity = Vector3.zero;

    public void Hide()
    {
        Visible = false;
        show = false;
        // Hide does not reset velocity, so a later grow may start with the speed left over from
        // the last one.
        transform.localScale = Vector3.zero;
    }

    public void Show()
    {
        show = true;
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (show)
        {
            // Unity's Vector3 inequality uses a small tolerance, so SmoothDamp's close approach
            // ends the grow, and then Visible is set.
            if (transform.localScale != Vector3.one)
            {
                transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one, ref velocity, 0.2f);
            }
            else
            {
                Visible = true;
                show = false;
            }
        }
    }
}
