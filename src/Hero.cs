/*
 * Hero-type army that reports the HeroUnitController on its own object as its unit controller and,
 * when its squad is destroyed, spawns an explosion explosionHeight units above itself.
 */
using UnityEngine;

public class Hero : Army
{
    [SerializeField] private GameObject explosionPrefab;

    private HeroUnitController unitController;

    [SerializeField]
    private float explosionHeight = 5;

    public override UnitController UnitController
    {
        get { return unitController; }
    }

    protected void Awake()
    {
        unitController = GetComponent<HeroUnitController>();
        base.Awake();
    }

    public override void DestroySquad()
    {
        Instantiate(explosionPrefab, this.transform.position + Vector3.up * explosionHeight, Quaternion.identity);
    }
}
