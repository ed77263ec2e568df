/*
 * Store scripts reach each other through the static Instance instead of scene references. Awake
 * overwrites Instance, so a second container in the scene replaces the first, and it is unset
 * before Awake.
 */
using UnityEngine;

/// <summary>
/// The store scene's container: its state machine, sounds, trading, real-money purchases and the
/// product names.
/// </summary>
public class DependenciesContainerStore : MonoBehaviour
{
    public static DependenciesContainerStore Instance { get; private set; }

    [SerializeField] private ShopStateMachine shopStateMachine;
    [SerializeField] private StoreAudioController storeAudioController;
    [SerializeField] private TradeController tradeController;
    [SerializeField] private PurchaseController purchaseController;
    [SerializeField] private ProductNames productNames;

    public ShopStateMachine ShopStateMachine => shopStateMachine;
    public StoreAudioController StoreAudioController => storeAudioController;
    public TradeController TradeController => tradeController;
    public PurchaseController PurchaseController => purchaseController;
    public ProductNames ProductNames => productNames;

    /// <summary>
    /// Readers that run before this Awake, in other Awakes, may see Instance as null.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
}
