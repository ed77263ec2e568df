// Stand-in for UnityEngine.StateMachineBehaviour, written for this project: an asset whose callbacks the
// stand-in Animator calls when the state it is attached to (Animator.AddBehaviour) is entered or left.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
