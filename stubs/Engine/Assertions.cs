// Stand-in for UnityEngine.Assertions, written for this project: the scripts name the namespace and call
// nothing in it; a namespace is only seen from another assembly through a type in it.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
