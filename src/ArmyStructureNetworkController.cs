using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Clase que se encarga de las comunicaciones entre clientes y el servidor de ArmyStructure
/// </summary>
[RequireComponent(typeof(ArmyStructure))]
public class ArmyStructureNetworkController : NetworkBehaviour {

    // Algo de persistencia para no recurrir a getcomponent constantemente
    private ArmyStructure armyStructure;

    private void Awake() {
        armyStructure = GetComponent<ArmyStructure>();
    }

    [Client]
    public void ChangeUnitHealth(int armyIndex, int[] unitHealths) {
        // The server relays this to every client, including the caller, so the caller's own units
        // change only when the Rpc arrives.
        CmdChangeUnitHealth(armyIndex, unitHealths);
    }

    [Command]
    public void CmdChangeUnitHealth(int armyIndex, int[] unitHealths) {
        RpcChangeUnitHealth(armyIndex, unitHealths);
    }

    [ClientRpc]
    public void RpcChangeUnitHealth(int armyIndex, int[] unitHealths) {
        // Obtenemos la armada
        Army army = armyStructure.Armies[armyIndex];

        // Comprobamos que la armada existe
        if (army == null) {
            return;
        }

        // Si el numero de unidades en la armada es el mismo cambiamos su vida
        UnitController unitController = army.UnitController;
        // Healths are matched to units by position, so if the unit count differs the whole update
        // is dropped rather than applied partially.
        if (unitController.BaseUnits.Count != unitHealths.Length) {
            return;
        }

        // Cambiamos la vida de todas las unidades
        for (int i = 0; i < unitHealths.Length; i++) {
            unitController.BaseUnits[i].ChangeHealth(unitHealths[i]);
        }
    }

    [Server]
    public void KillUnit(int armyIndex, int unitIndex) {
        RpcKillUnit(armyIndex, unitIndex);
    }

    [ClientRpc]
    public void RpcKillUnit(int armyIndex, int unitIndex) {
        // Obtenemos la armada
        Army army = armyStructure.Armies[armyIndex];

        // Comprobamos que la armada existe
        if (army == null) {
            return;
        }

        // Comprobamos que el indice de la unidad es valido
        UnitController unitController = army.UnitController;
        // Indexes past the last unit are ignored.
        if (unitIndex > unitController.BaseUnits.Count - 1) {
            return;
        }

        // Avisamos al controlador de unidades de que muera la unidad
        unitController.OnKillUnitClient(unitIndex);
    }

    /// <summary>
    /// Clients cannot destroy networked objects, so they ask the server, which kills the squat and
    /// then notifies all clients.
    /// </summary>
    public void KillSquat(int squatIndex, bool destroy = true) {
        // Servidor
        if (isServer) {
            KillSquatServer(squatIndex, destroy);
            // Cliente
        } else {
            KillSquatClient(squatIndex, destroy);
        }
    }

    [Client]
    private void KillSquatClient(int squatIndex, bool destroy = true) {
        CmdKillArmy(squatIndex, destroy);
    }

    [Command]
    public void CmdKillArmy(int squatIndex, bool destroy) {
        KillSquatServer(squatIndex, destroy);
    }

    [Server]
    public void KillSquatServer(int squatIndex, bool destroy) {
        if (destroy && armyStructure.Squats[squatIndex] != null) {
            NetworkServer.Destroy(armyStructure.Squats[squatIndex].gameObject);
        }
        
        // The squat's server kill logic runs even when destroy is false; clients are notified only
        // afterwards.
        armyStructure.SquatCollection.Squats[squatIndex].OnKillSquatServer();
        RpcKillSquat(squatIndex);
    }

    [ClientRpc]
    public void RpcKillSquat(int squatIndex) {
        armyStructure.SquatCollection.Squats[squatIndex].OnKillSquatClient();
    }

}
