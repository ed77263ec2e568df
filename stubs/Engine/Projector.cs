// Stand-in for UnityEngine.Projector, written for this project: it draws nothing; scripts switch it on and off.
namespace UnityEngine
{
    public class Projector : Behaviour { }
}
