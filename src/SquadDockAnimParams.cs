/*
 * Asset holding the animator parameter names for the dock buttons. Init turns each name into an
 * Animator hash, and the properties return those cached hashes, which stay 0 until Init runs.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Animor Parameters/SquadDockAnimParams")]
public class SquadDockAnimParams : ScriptableObject
{
    private int placingHash;
    private int inArenaHash;
    private int underAttackHash;
    private int focusedHash;
    private int selectedHash;

    /// <summary>
    /// The names can be edited in the asset; after the next Init, each hash targets the animator
    /// parameter with the new name.
    /// </summary>
    [SerializeField] private string placing = "Placing";
    [SerializeField] private string inArena = "InArena";
    [SerializeField] private string underAttack = "UnderAttack";
    [SerializeField] private string focused = "Focused";
    [SerializeField] private string selected = "Selected";


    public void Init()
    {
        placingHash = Animator.StringToHash(placing);
        inArenaHash = Animator.StringToHash(inArena);
        underAttackHash = Animator.StringToHash(underAttack);
        focusedHash = Animator.StringToHash(focused);
        selectedHash = Animator.StringToHash(selected);
    }

    public int PlacingHash => placingHash;
    public int InArenaHash => inArenaHash;
    public int UnderAttackHash => underAttackHash;
    public int FocusedHash => focusedHash;
    public int SelectedHash => selectedHash;
}
