/*
 * Leaves the lobby by force-stopping the controller's network manager, then loading the OverWorld
 * scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyExit : MonoBehaviour
{
    #region serialize field
    [SerializeField] private ArenaLobbyController controller = null;
    [SerializeField] private SceneAdapter nextScene = null;
    #endregion

    #region public method
    public void ExitLobby(){
        controller.ForceClose();
        SceneManager.LoadScene("OverWorld");
    }
    #endregion
}
