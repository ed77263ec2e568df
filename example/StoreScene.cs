using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The store: its sections (throne, unit parts, resources), the camera rig that flies between them,
/// the part table with the item lift, the resource products, trading, real-money purchases, the
/// resource bar and the way out. Played on its own, its play-test container logs in the mock user.
/// </summary>
public static class StoreScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        // Runs before the rest of the scene so the mock user is set up when the store is played on
        // its own.
        OverWorldScene.PlaytestContainer(scene);
        scene.Object<EventSystem>("EventSystem");
        HangarScene.Models();
        OverWorldScene.ResourceBar(scene);

        var container = scene.Object<DependenciesContainerStore>("DependenciesContainerStore");
        SceneBuilder.Set(container, "productNames", Resources.Load<ProductNames>("ProductNames"));
        var trade = scene.Object<TradeController>("TradeController", container.transform);
        // Fuel and scrap cost 1 uranium each, and insurance costs 10.
        SceneBuilder.Set(trade, "fuelCostInUranium", 1f);
        SceneBuilder.Set(trade, "scrapCostInUranium", 1f);
        SceneBuilder.Set(trade, "insuranceCostInUranium", 10f);
        SceneBuilder.Set(container, "tradeController", trade);
        SceneBuilder.Set(container, "purchaseController", scene.Object<PurchaseController>("PurchaseController", container.transform));
        var audio = scene.Object<StoreAudioController>("StoreAudio", container.transform);
        // Each sound name is both the audio controller's field and the emitter object's name, so
        // the two must match.
        foreach (string sound in new[] { "music", "motor", "buy", "buyNoItemSelected", "buyCancel", "buyProceed", "selectItem" })
            SceneBuilder.Set(audio, sound, scene.Object<StudioEventEmitter>(sound, audio.transform));
        SceneBuilder.Set(container, "storeAudioController", audio);

        var ui = scene.Object("UI").transform;
        var rig = CameraRig(scene, out ItemShopAnimations lift, out Transform itemLocation);
        var shop = scene.Object<ShopStateMachine>("Shop");
        SceneBuilder.Set(container, "shopStateMachine", shop);
        SceneBuilder.Set(shop, "storeAnimator", rig);
        SceneBuilder.Set(shop, "audioController", audio);
        // The shop opens on the item section.
        SceneBuilder.Set(shop, "startState", ShopStateType.Items);
        var states = scene.Object("States", shop.transform).transform;
        SceneBuilder.Set(shop, "StateContainer", states);
        var nameText = scene.Object<TextMeshProUGUI>("ItemName", ui);
        var costText = scene.Object<Text>("ItemCost", ui);
        // Every state shares the same name and cost texts and the one state machine.
        T State<T>(string name) where T : ShopState
        {
            var state = scene.Object<T>(name, states);
            SceneBuilder.Set(state, "shopStateMachine", shop);
            SceneBuilder.Set(state, "nameText", nameText);
            return SceneBuilder.Set(state, "costText", costText);
        }
        State<ThroneShopState>("Throne");
        State<ResourcesShopState>("Resources");
        var items = State<ItemShopState>("Items");
        SceneBuilder.Set(items, "shopAnimations", lift);
        SceneBuilder.Set(items, "alreadyBoughtText", "Already in your hangar");
        SceneBuilder.Set(items, "toHighTierText", "Comes with your tier");
        var selector = PartTable(scene, items, itemLocation, ui);
        SceneBuilder.Set(items, "unitPartSelector", selector);
        SceneBuilder.Set(lift, "unitPartSelector", selector);

        // The array index is what ChangeState receives: 0 Throne, 1 Items, 2 Resources.
        string[] sections = { "ThroneSection", "ItemsSection", "ResourcesSection" };
        for (int i = 0; i < sections.Length; i++)
        {
            // A per-iteration copy, so each button passes its own index and not the loop's final
            // 3.
            int section = i;
            scene.Object<Button>(sections[i], ui).onClick.AddListener(() => shop.ChangeState(section));
        }
        scene.Object<Button>("Buy", ui).onClick.AddListener(shop.StartBuy);
        // Enum values go in as ints, because the product is read by JsonUtility into a
        // SellGUIObject.
        Product(scene, "Fuel50", ui, "{\"purchaseAmount\":50,\"productType\":" + (int)CustomProductType.Fuel + "}");
        Product(scene, "Uranium100", ui, "{\"purchaseAmount\":100,\"productType\":" + (int)CustomProductType.Uranium
            + ",\"storeProductEnum\":" + (int)ProductEnum.uraniumIDConsumable100 + "}");

        var close = scene.Object<CameraCloseHandler>("CloseStore", ui);
        // Passing true finds the camera even on an inactive object.
        SceneBuilder.Set(close, "shopCamera", rig.GetComponentInChildren<Camera>(true));
        SceneBuilder.Set(close, "animator", rig);
        SceneBuilder.Set(close, "UnitPartSelector", selector);
        close.gameObject.AddComponent<Button>().onClick.AddListener(close.Close);
        scene.Activate();
    }

    /// <summary>A resource product on a button: a tap shows it and makes it what Buy buys.</summary>
    private static void Product(SceneBuilder scene, string name, Transform parent, string product)
    {
        var button = scene.Object<Button>(name, parent);
        SceneBuilder.Set(button.gameObject.AddComponent<ClickedObjectOnGUI>(), "currentObject", JsonUtility.FromJson<SellGUIObject>(product));
    }

    /// <summary>
    /// The camera and the animated props: the parts table, the item lift with its vent (described
    /// so that the lift's waits end), the type selector, the info panel and the resource display.
    /// </summary>
    private static StoreCamAnimations CameraRig(SceneBuilder scene, out ItemShopAnimations lift, out Transform itemLocation)
    {
        var rig = scene.Object<StoreCamAnimations>("StoreRig");
        var camera = scene.Object<Camera>("StoreCamera", rig.transform);
        SceneBuilder.Set(rig, "camAnimator", camera.gameObject.AddComponent<Animator>());
        foreach (string prop in new[] { "table", "unitTypeSelector", "infoPanel" })
            SceneBuilder.Set(rig, prop + "Animator", scene.Object<Animator>(prop, rig.transform));
        var item = scene.Object<Animator>("ItemLift", rig.transform);
        // Each lift state swaps to the other on the IsPopped flag: true goes to ItemTurn, false
        // goes back to PopDown.
        item.AddState("PopupItem_PopDown");
        item.AddState("PopupItem_ItemTurn");
        item.AddTransition("PopupItem_PopDown", "PopupItem_ItemTurn", "IsPopped", true);
        item.AddTransition("PopupItem_ItemTurn", "PopupItem_PopDown", "IsPopped", false);
        var vent = scene.Object<Animator>("Vent", rig.transform);
        vent.AddState("Closed");
        vent.AddState("Open");
        // The vent opens while "Open" is true and closes when it turns false.
        vent.AddTransition("Closed", "Open", "Open", true);
        vent.AddTransition("Open", "Closed", "Open", false);
        SceneBuilder.Set(rig, "itemAnimator", item);
        SceneBuilder.Set(rig, "ventAnimator", vent);
        SceneBuilder.Set(rig, "resourceFloat", scene.Object("ResourceFloat", rig.transform));
        lift = item.gameObject.AddComponent<ItemShopAnimations>();
        SceneBuilder.Set(lift, "itemAnimator", item);
        SceneBuilder.Set(lift, "ventilatorAnimator", vent);
        // The lift waits half a second for the pop-down and half a second for the vent to close.
        SceneBuilder.Set(lift, "itemPopDownWaitTime", 0.5f);
        SceneBuilder.Set(lift, "ventCloseTime", 0.5f);
        SceneBuilder.Set(rig, "itemShopAnimations", lift);
        // The item location is a child of the lift, so a shown part moves with it.
        itemLocation = scene.Object("ItemLocation", item.transform).transform;
        return rig;
    }

    /// <summary>The part table: a button per part type and the row the type's parts stand in.</summary>
    private static UnitPartSelector PartTable(SceneBuilder scene, ItemShopState items, Transform itemLocation, Transform ui)
    {
        var selector = scene.Object<UnitPartSelector>("PartTable");
        SceneBuilder.Set(selector, "itemShopState", items);
        SceneBuilder.Set(selector, "itemLocation", itemLocation);
        SceneBuilder.Set(selector, "unitPartsParent", scene.Object("PartRow", selector.transform).transform);
        SceneBuilder.Set(selector, "unitPartPrefab", EngineHost.Asset(() =>
        {
            var entry = new GameObject("PartEntry").AddComponent<Button>().gameObject.AddComponent<UnitPartForShopUI>();
            var location = new GameObject("Location").transform;
            location.SetParent(entry.transform, false);
            return SceneBuilder.Set(entry, "UnitPartLocation", location);
        }));
        // The type's index in this array is what SelectType receives: 0 Engine, 1 Torso, 2 Head.
        UnitPartType[] types = { UnitPartType.Engine, UnitPartType.Torso, UnitPartType.Head };
        SceneBuilder.Set(selector, "partTypes", types);
        for (int i = 0; i < types.Length; i++)
        {
            // A copy per iteration, so each button keeps its own type index.
            int type = i;
            scene.Object<Button>(types[i] + "Parts", ui).onClick.AddListener(() => selector.SelectType(type));
        }
        return selector;
    }
}
