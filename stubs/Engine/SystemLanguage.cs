// Stand-in for UnityEngine.SystemLanguage, written for this project: the languages the scripts name.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Spanish,
        Unknown
    }
}
