using UnityEngine;

/// <summary>
/// An empty MonoBehaviour that is not a request payload.
/// </summary>
public class JoinMatchRequest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
