/*
 * On Awake, decides whether to bring up the mock dependencies container. If no container found in
 * the scene reports IsInUse, it activates and initializes the mock one, sets a fixed mock user
 * name, turns on mock mode and sets a mock bearer token. Otherwise, it destroys the mock
 * container's object.
 */
using UnityEngine;

public class PlaytestController : MonoBehaviour
{
    [SerializeField]
    private DependenciesContainer mockDependenciesContainer;

    public void Awake()
    {
        DependenciesContainer[] allContainers = FindObjectsOfType<DependenciesContainer>();
       
        // This is true for any non-null array, so the flag is cleared only when the loop below
        // finds a container in use.
        bool createContainer = allContainers != null || allContainers.Length == 0;

        for (int i = 0; i < allContainers.Length; i++)
        {
            if (allContainers[i].IsInUse)
            {
                createContainer = false;
            }
        }

        if (createContainer)
        {
            mockDependenciesContainer.gameObject.SetActive(true);
            mockDependenciesContainer.Init();
            mockDependenciesContainer.ServerAPI.MockUserName = "playtester2";

            DependenciesContainer.Instance.MockMode = true;
            DependenciesContainer.Instance.UserDataService.SetMockBearerToken();
        }
        else
        {
            Destroy(mockDependenciesContainer.gameObject);
        }     
    }
}
