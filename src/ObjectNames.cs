/*
 * A Unity MonoBehaviour that defines the Start and Update lifecycle callbacks.
 */
using UnityEngine;

public class ObjectNames : MonoBehaviour {

    void Start() {
    }

    void Update() {
    }
}
