/*
 * Fires each army endpoint with fixed sample values through the shared army data service.
 * TestAllCalls starts all five requests one after another without waiting. Their results reach the
 * inherited handlers in whatever order the server answers.
 */
using CSR;
using UnityEngine;

public class TestCallsArmy : TestCalls
{
	public void TestAllCalls()
	{
		GetPlayerArmies();
		CreateArmyFromBlueprint();
		CreateArmy();
		KillArmy();
		AddUnits();
	}

	public void GetPlayerArmies()
	{
		DependenciesContainer.Instance.ArmyDataService.GetPlayerArmies(SuccessHandler<ArmyDataModel[]>, FailureHandler);
	}

	public void CreateArmyFromBlueprint()
	{
		// Asks for 10 artillery units built from blueprint 1.
		ArmyBlueprintRequest armyBlueprintRequest = new ArmyBlueprintRequest();
		armyBlueprintRequest.blueprintId = 1;
		armyBlueprintRequest.unitCount = 10;
		armyBlueprintRequest.unitType = UnitType.Artillery;

		DependenciesContainer.Instance.ArmyDataService.CreateArmyFromBlueprint(armyBlueprintRequest, SuccessHandler<ArmyDataModel>, FailureHandler);
	}

	public void CreateArmy()
	{
		CreateArmyRequest armyRequest = new CreateArmyRequest();
		// Five fixed part ids; slot is left at 0.
		armyRequest.unitPartIds = new []{44, 81, 90, 95, 119};
		armyRequest.unitCount = 10;
		armyRequest.unitType = UnitType.Artillery;

		DependenciesContainer.Instance.ArmyDataService.CreateArmy(armyRequest, SuccessHandler<ArmyDataModel>, FailureHandler);
	}

	public void KillArmy()
	{
		int armyId = 1;
		DependenciesContainer.Instance.ArmyDataService.KillArmy(armyId, SuccessHandler, FailureHandler);
	}

	public void AddUnits()
	{
		int armyId = 1;
		// Adds one unit to army 1, sent as the suffix "1?count=1".
		DependenciesContainer.Instance.ArmyDataService.AddUnits(armyId, 1, SuccessHandler<ArmyDataModel>, FailureHandler);
	}
}
