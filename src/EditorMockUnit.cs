/*
 * Holds one integer Range as a plain auto-property, with no checks on the value it is given.
 */
using UnityEngine;

public class EditorMockUnit : MonoBehaviour
{
    public int Range { get; set; }
}
