using UnityEngine;

public class BuildObject : Collideable
{
    [SerializeField]
    protected int maxHP;

    protected bool isCompleted;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public virtual void Construct(int amount)
    {
    }

    /// <summary>
    /// Life is capped at maxHP, for example 90 plus 25 with a cap of 100 gives 100. Nothing limits
    /// it from below.
    /// </summary>
    public virtual void Repair(int amount)
    {
        life += amount;

        if (life > maxHP)
            life = maxHP;
    }

    public bool IsComplete()
    {
        return isCompleted;
    }
}
