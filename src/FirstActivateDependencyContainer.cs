using UnityEngine;

public class FirstActivateDependencyContainer : MonoBehaviour
{
    // Use the Awake function to init the object it's attached to.
    private void Awake()
    {
        // Assumes a DependenciesContainer sits on the same object.
        transform.GetComponent<DependenciesContainer>().Init();
    }
}
