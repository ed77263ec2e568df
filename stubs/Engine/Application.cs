// Stand-in for UnityEngine.Application, written for this project: the host sets the data path and language.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = System.IO.Path.GetTempPath();
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }
}
