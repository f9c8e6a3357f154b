using UnityEngine;

public class BulletCountIndicator : MonoBehaviour
{
    public int bulletCountMark;
    public GameObject indicator;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // The indicator is on whenever the bullet count is at least the mark, so a mark of 3 shows
        // at 3 and above.
        if (CageControls.bulletCount < bulletCountMark)
        {
            indicator.SetActive(false);
        }
        else
        {
            indicator.SetActive(true);
        }
    }
}
