/*
 * Sets the serialized object active on enable and inactive on disable.
 */
using UnityEngine;

public class ActiveStatusMatcher : MonoBehaviour
{
    [SerializeField]
    GameObject obj;

    void OnEnable()
    {
        obj.SetActive(true);    
    }

    void OnDisable()
    {
        obj.SetActive(false);
    }
}
