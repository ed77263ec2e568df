/*
 * Asset holding the hero animator's parameter names; Init turns them into the hashes the
 * properties return, which stay 0 until Init runs.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Animator Parameters/Hero Animator Parameters")]
public class HeroAnimParams : ScriptableObject
{
    private int walkHash;
    private int shootHash;

    [SerializeField] private string walk = "Walk";
    [SerializeField] private string shoot = "Shoot";
    

    public void Init()
    {
        walkHash = Animator.StringToHash(walk);
        shootHash = Animator.StringToHash(shoot);
    }

    public int WalkHash { get { return walkHash; } }
    public int ShootHash { get { return shootHash; } }
}
