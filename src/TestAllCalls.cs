/*
 * Runs the arena test calls and then the army test calls, each on a new instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAllCalls : MonoBehaviour
{
    public static void TestAll()
    {
        TestCallsArena arena = new TestCallsArena();
        arena.TestAllCalls();
        TestCallsArmy army = new TestCallsArmy();
        army.TestAllCalls();
    }

}
