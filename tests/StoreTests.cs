/*
 * Drives the store scene after log-in: sections and camera moves, buying unit parts with
 * resources, the lift that shows the picked part, a key that trades uranium for fuel, real-money
 * uranium, leaving, tier offers and the parts selector. The constructor starts the world, logs in
 * and loads the store scene; Dispose resets the engine host. Tests check both the client's
 * PlayerDataModel and the backend's first user, so a purchase must reach the server and come back.
 * Proceed accepts the open pop-up and waits for what follows.
 */
using System;
using System.Linq;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The store, entered after log-in: sections, unit parts, trading, real-money purchases, leaving.</summary>
public class StoreTests : IDisposable
{
    /// <summary>
    /// Scene index of the store, passed to ChangeScene.
    /// </summary>
    private const int Store = 2;

    public StoreTests()
    {
        GameWorld.Start();
        GameWorld.LogIn();
        GameWorld.ChangeScene(Store);
    }

    public void Dispose() => EngineHost.Reset();

    private static ShopStateMachine Shop => GameWorld.Find<ShopStateMachine>("Shop");
    private static PlayerDataModel Player => DependenciesContainer.Instance.PlayerDataModel;
    /// <summary>
    /// The server's record of the first user, compared against the client's copy.
    /// </summary>
    private static GameServer.Player ServerPlayer => Backend.State.Users[0].Player;

    private static void Click(string name) => UIInput.Click(GameObject.Find(name));

    private static string Name => GameWorld.Find<TextMeshProUGUI>("ItemName").text;
    private static string Cost => GameWorld.Find<Text>("ItemCost").text;

    /// <summary>Accepts the open pop-up and waits until the action after it has run.</summary>
    private static void Proceed(Func<bool> done)
    {
        Click("Proceed");
        Assert.True(EngineHost.RunUntil(done, 200));
    }

    [Fact]
    public void SectionsShowTheirProductsNamesAndPricesAndMoveTheCamera()
    {
        var camera = GameWorld.Find<StoreCamAnimations>("StoreRig");
        Assert.Equal(ShopStateType.Items, Shop.CurrentStateName);
        Assert.Equal("Select", Name);
        Assert.True(EngineHost.RunUntil(() => camera.IsCurrentCamStateName("ToItemParts"), 10));

        Click("ResourcesSection");
        Assert.Equal(ShopStateType.Resources, Shop.CurrentStateName);
        Assert.True(EngineHost.RunUntil(() => camera.IsCurrentCamStateName("ToResources"), 10));
        Click("Fuel50");
        Assert.Equal("50 Fuel", Name);
        // Fuel is priced in uranium, shown with the ☢ sign, while uranium itself is priced in USD.
        Assert.Equal("50 ☢", Cost);
        Click("Uranium100");
        Assert.Equal("100 Uranium", Name);
        Assert.Equal("0.99 USD", Cost);

        Click("ThroneSection");
        Assert.Equal(ShopStateType.Throne, Shop.CurrentStateName);
        Assert.True(EngineHost.RunUntil(() => camera.IsCurrentCamStateName("GoBack"), 10));
    }

    [Fact]
    public void APartIsBoughtWhenTheResourcesCoverIt()
    {
        Click("Buy");
        Assert.Equal("Nothing selected", GameWorld.Find<Text>("PopUpText").text);
        Click("Ok");
        // Sixty frames let the error pop-up close before a part is picked.
        EngineHost.Frames(60);

        Click("HeadParts");
        Click("Sensor Head");
        Assert.Equal("Sensor Head", Name);
        Transform lift = GameObject.Find("ItemLocation").transform;
        // The lift must hold exactly one child, the clone of the picked part, before Buy is
        // pressed.
        Assert.True(EngineHost.RunUntil(() => lift.childCount == 1 && lift.GetChild(0).name == "Sensor Head(Clone)", 300));
        Click("Buy");
        Assert.Equal("Buying Sensor Head:", GameWorld.Find<Text>("PopUpTitle").text);
        // Uranium falling from 500 to 450 marks the purchase done. With 300 fuel and 400 scrap at
        // the start, the part costs 50 uranium, 50 fuel and 100 scrap.
        Proceed(() => Player.Uranium == 450);

        Assert.Contains(8, ServerPlayer.PurchasedUnitPartIds);
        Assert.Contains(8, Player.PurchasedUnitPartIds);
        Assert.Equal(250, Player.Fuel);
        Assert.Equal(300, Player.Scrap);
        Assert.True(EngineHost.RunUntil(() => GameWorld.Find<TextMeshProUGUI>("scrapText").text == "300", 200));
        Assert.True(DependenciesContainer.Instance.UnitPartsInterpeter.GetById(8).Purchased);
    }

    [Fact]
    public void APartTheResourcesDoNotCoverIsRefusedWithAPopUp()
    {
        Click("EngineParts");
        Click("Siege Engine");
        Click("Buy");
        // Proceed only waits for the refusal pop-up here; it must stay open and scrap must stay at
        // 400.
        Proceed(() => GameObject.Find("PopUpBackground") != null && GameWorld.Find<Text>("PopUpTitle").text == "You don't have the required Resources.");
        EngineHost.Frames(30);

        Assert.NotNull(GameObject.Find("PopUpBackground"));
        Assert.DoesNotContain(9, ServerPlayer.PurchasedUnitPartIds);
        Assert.Equal(400, Player.Scrap);
    }

    [Fact]
    public void TheLiftEndsOnTheLastPartTappedWhileItMoves()
    {
        var lift = GameWorld.Find<ItemShopAnimations>("ItemLift");
        Click("EngineParts");
        Click("Crawler");
        Click("Strider");
        Assert.Equal("Strider", Name);
        // Howitzer is tapped after the lift has created Strider's model; once the lift stops,
        // Howitzer must be both shown and named.
        Assert.True(EngineHost.RunUntil(() => lift.CurrentObjectCreated, 300));
        Click("Howitzer");
        Assert.True(EngineHost.RunUntil(() => !lift.Animating && Name == "Howitzer", 300));
        Assert.Equal("Howitzer(Clone)", GameObject.Find("ItemLocation").transform.GetChild(0).name);
        Click("Buy");
        Assert.Equal("Buying Howitzer:", GameWorld.Find<Text>("PopUpTitle").text);
    }

    [Fact]
    public void ThePKeyTradesUraniumForFuel()
    {
        // One P press turns 500 uranium and 300 fuel into 499 and 301, on both server and client.
        EngineHost.Key(KeyCode.P);
        Assert.True(EngineHost.RunUntil(() => Player.Fuel == 301, 10));

        Assert.Equal(499, ServerPlayer.Uranium);
        Assert.Equal(499, Player.Uranium);
    }

    [Fact]
    public void UraniumBoughtWithMoneyIsRecordedOnlyWhenTheStorePays()
    {
        Click("ResourcesSection");
        Click("Uranium100");
        Click("Buy");
        // The first try is not paid, so it is logged as failed, and no purchase or uranium reaches
        // the backend.
        Proceed(() => EngineHost.Log.Any(l => l.Contains("OnPurchaseFailed")));
        Assert.Empty(Backend.State.Purchases);
        Assert.Equal(500, Player.Uranium);

        EngineHost.Frames(60);
        // After PayNextPurchase the second try succeeds, adding 100 uranium and exactly one
        // recorded purchase.
        UnityPurchasing.PayNextPurchase();
        Click("Buy");
        Proceed(() => Player.Uranium == 600);

        Purchase purchase = Backend.State.Purchases.Single();
        Assert.Equal("com.lorranor.bruut.uranium100", purchase.ProductId);
        Assert.Equal("StandInStore", purchase.StoreId);
        Assert.Equal(600, ServerPlayer.Uranium);
    }

    [Fact]
    public void LeavingTheStoreGoesToTheHangar()
    {
        Click("CloseStore");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Hangar", 600));
    }

    [Fact]
    public void APartNotForSaleTappedAfterTheLiftSwappedItsModelIsNotBought()
    {
        var lift = GameWorld.Find<ItemShopAnimations>("ItemLift");
        Click("TorsoParts");
        Click("Plate");
        Assert.True(EngineHost.RunUntil(() => lift.CurrentObjectCreated, 300));
        // Bulwark is tapped after the lift built Plate's model, and its purchase is refused. The
        // lift still swaps to Bulwark, but part 6 must not be bought.
        Click("Bulwark");
        Click("Buy");
        Assert.Equal("You may not buy this Part", GameWorld.Find<Text>("PopUpTitle").text);
        Click("Proceed");
        Transform location = GameObject.Find("ItemLocation").transform;
        Assert.True(EngineHost.RunUntil(() => !lift.Animating && location.GetChild(0).name == "Bulwark(Clone)", 300));
        EngineHost.Frames(30);
        Assert.DoesNotContain(6, ServerPlayer.PurchasedUnitPartIds);
        Assert.Equal("Bulwark", Name);
    }

    [Fact]
    public void APlayerAboveTierOneIsOfferedTheLowerTiersParts()
    {
        GameWorld.Start();
        // Xp is raised on the server before LogIn so the client reads tier 2.
        ServerPlayer.Xp = 500;
        GameWorld.LogIn();
        GameWorld.ChangeScene(Store);
        Assert.Equal(2, Player.tier);

        Click("EngineParts");
        Assert.NotNull(GameObject.Find("Crawler"));
        Click("TorsoParts");
        Assert.NotNull(GameObject.Find("Plate"));
        Assert.NotNull(GameObject.Find("Heavy Plate"));
    }

    [Fact]
    public void APartsViewAskedForWhileTheRigWasHiddenIsShownOnlyOnce()
    {
        GameObject rig = GameObject.Find("StoreRig");
        Animator selector = GameWorld.Find<Animator>("unitTypeSelector");
        Click("ResourcesSection");
        // The items section is asked for while the rig is inactive; once reactivated, the selector
        // must come on screen.
        rig.SetActive(false);
        Click("ItemsSection");
        rig.SetActive(true);
        Assert.True(EngineHost.RunUntil(() => selector.GetBool("InScreen"), 120));

        Click("ThroneSection");
        EngineHost.Frames(120);
        // Hiding and showing the rig again after Throne must not bring the selector back.
        rig.SetActive(false);
        rig.SetActive(true);
        EngineHost.Frames(120);
        Assert.False(selector.GetBool("InScreen"));
    }
}
