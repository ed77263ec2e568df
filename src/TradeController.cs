/*
 * Sells resources and unit parts for in-game currency through the backend. Awake copies the
 * inspector rates into a table indexed by CustomProductType, which SellGUIObject reads for display
 * prices. Each purchase checks resources locally, sends a request through PlayerDataService and,
 * on success, reloads the player through GetMe so local fuel, scrap and uranium match the server;
 * failures are only logged.
 */
using System;
using UnityEngine;

//Sell Resource to the player.
public class TradeController : MonoBehaviour {

    [SerializeField]
    private float boostCostInUranium;
    [SerializeField]
    private float insuranceCostInUranium;
    [SerializeField]
    private float scrapCostInUranium;
    [SerializeField]
    private float fuelCostInUranium;

    /// <summary>
    /// Indexed by (int)CustomProductType; types not set in Awake stay 0, so their display price is
    /// "0 ☢".
    /// </summary>
    private float[] allUraniumCosts;

    public float[] AllUraniumCosts {
        get => allUraniumCosts;
    }

    /// <summary>
    /// Must run before any Price read, because the table is null until then.
    /// </summary>
    private void Awake() {
        allUraniumCosts = new float[Enum.GetNames(typeof(CustomProductType)).Length];

        allUraniumCosts[(int)CustomProductType.Fuel] = this.fuelCostInUranium;
        allUraniumCosts[(int)CustomProductType.Scrap] = this.scrapCostInUranium;
        allUraniumCosts[(int)CustomProductType.BoostPack] = this.boostCostInUranium;
        allUraniumCosts[(int)CustomProductType.InsuranceSubscription] = this.insuranceCostInUranium;
        // Uranium is what the table prices in, so a uranium costs one.
        allUraniumCosts[(int)CustomProductType.Uranium] = 1;
    }

    /// <summary>
    /// Example: fuel 10 at rate 2 plus scrap 5 at rate 1 needs 25 uranium; a player with 20 gets
    /// the popup and no request is sent. Boost is not part of this sum.
    /// </summary>
    public void BuyResource(int fuel, int scrap, int insurances) {
        BuyResourceRequest buyResourceRequest = new BuyResourceRequest { fuel = fuel, scrap = scrap, insurances = insurances };
        // Reads the player through User here, while BuyUnitPart reads the container's
        // PlayerDataModel.
        PlayerDataModel player = DependenciesContainer.Instance.User.PlayerDataModel;
        // This is only a local pre-check of the whole order; the server request below performs the
        // actual purchase.
        if ((fuel * fuelCostInUranium) + (scrap * scrapCostInUranium) + (insurances * insuranceCostInUranium) > player.uranium) {
            PopUpHandler.Instance.Message(() => { }, true, "You don't have the required Resources.");
        } else {
            DependenciesContainer.Instance.PlayerDataService.BuyResource(buyResourceRequest, OnBuyResourceSuccess, OnBuyResourceFailure);
        }
    }

    /// <summary>
    /// The returned model is not used; resources are fetched again instead.
    /// </summary>
    private void OnBuyResourceSuccess(PlayerDataModel obj) {
        DependenciesContainer.Instance.UserDataService.GetMe(GetMeSucces, GetMeFailure);
    }

    private void OnBuyResourceFailure(string message) {
        Debug.LogError(message);
    }

    /// <summary>
    /// Each cost is compared on its own, so the part is refused if any single cost is more than the
    /// player holds.
    /// </summary>
    public void BuyUnitPart(UnitPartDataModel unitPart) {
        PlayerDataModel player = DependenciesContainer.Instance.PlayerDataModel;
        if (unitPart.FuelCost > player.fuel || unitPart.ScrapCost > player.scrap || unitPart.UraniumCost > player.uranium) {
            PopUpHandler.Instance.Message(() => { }, true, "You don't have the required Resources.");
        } else {
            BuyUnitPartRequest buyUnitPartRequest = new BuyUnitPartRequest {
                unitPartId = unitPart.Id
            };
            DependenciesContainer.Instance.PlayerDataService.BuyUnitPart(buyUnitPartRequest, OnBuyUnitPartSuccess, OnBuyUnitPartFailure);
        }
    }

    /// <summary>
    /// Overwrites fuel, scrap and uranium on the shared local player model.
    /// </summary>
    private void GetMeSucces(UserDataModel userDataModel) {
        DependenciesContainer.Instance.PlayerDataModel.Fuel = userDataModel.PlayerDataModel.fuel;
        DependenciesContainer.Instance.PlayerDataModel.Scrap = userDataModel.PlayerDataModel.scrap;
        DependenciesContainer.Instance.PlayerDataModel.Uranium = userDataModel.PlayerDataModel.uranium;
    }

    private void GetMeFailure(String message) {
        Debug.LogError(message);
    }

    /// <summary>
    /// Stores the server's list of owned part ids first, then refreshes the resources.
    /// </summary>
    private void OnBuyUnitPartSuccess(PlayerDataModel obj) {
        DependenciesContainer.Instance.PlayerDataModel.PurchasedUnitPartIds = obj.purchasedUnitPartIds;
        DependenciesContainer.Instance.UserDataService.GetMe(GetMeSucces, GetMeFailure);
    }

    private void OnBuyUnitPartFailure(string message) {
        Debug.LogError(message);
    }

    /// <summary>
    /// Pressing P orders one fuel, which goes through the same check and server request.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.P)) {
            BuyResource(1, 0, 0);
        }
    }
}
