/*
 * Test helper that requests arena 1 through the shared arena data service.
 */
using CSR;
using UnityEngine;

/// <summary>
/// Results go to the inherited SuccessHandler and FailureHandler.
/// </summary>
public class TestCallsArena : TestCalls
{
	public void TestAllCalls()
	{
		GetArena();
	}

	public void GetArena()
	{
		int arenaId = 1;
		DependenciesContainer.Instance.ArenaDataService.GetArena(arenaId, SuccessHandler<ArenaDataModel>, FailureHandler);
	}
}
