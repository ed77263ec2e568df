/*
 * Serialisable attack settings for a hit. TotalAttack multiplies the attack per hit by the number
 * of attacks, so 5 per hit with 3 attacks gives 15. The battle id has no SerializeField and can
 * only be set through the constructor, so instances built from serialised data keep it at 0.
 */
using System;
using UnityEngine;

[Serializable]
public class HitParams 
{
    [SerializeField]
    private int attackPerHit;
    public int AttackPerHit
    {
        get
        {
            return attackPerHit;
        }
    }

    [SerializeField]
    private int attackCount;
    public int AttackCount
    {
        get
        {
            return attackCount;
        }
    }

    public int TotalAttack
    {
        get
        {
            return attackPerHit * attackCount;
        }
    }

    private int battleId;
    public int BattleId
    {
        get
        {
            return battleId;
        }
    }

    public HitParams() { }
    public HitParams(int attackPerHit, int attackCount, int battleId)
    {
        this.attackPerHit = attackPerHit;
        this.attackCount = attackCount;
        this.battleId = battleId;
    }
}
