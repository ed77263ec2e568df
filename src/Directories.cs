/*
 * Singleton asset that holds configurable file and folder names and builds file paths from them,
 * mostly under Application.persistentDataPath. Level files get levelExtension appended to their
 * name.
 */
using System.IO;
using UnityEngine;

[CreateAssetMenu(menuName = "Global Data/Directories")]
public class Directories : SingletonScriptableObject<Directories>
{
    [SerializeField]
    private string defaultLevel = "DefaultLevel";
    [SerializeField]
    private string levelExtension = ".map";
    [SerializeField]
    private string arenaServerFolder = "/Builds";
    [SerializeField]
    private string arenaServerName = "ArenaServer.unity";

    public string ArenaServerFolder
    {
        get
        {
            return arenaServerFolder;
        }
    }

    public string ArenaServerName
    {
        get
        {
            return arenaServerName;
        }
    }

    /// <summary>
    /// Joined with a plain "/" rather than Path.Combine; the defaults give
    /// "/Builds/ArenaServer.unity".
    /// </summary>
    public string ArenaServerPath
    {
        get
        {
            return arenaServerFolder + "/" + arenaServerName;
        }
    }

    public string ToServerPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }


    /// <summary>
    /// With the defaults this is persistentDataPath combined with "DefaultLevel.map".
    /// </summary>
    public string FieldGroupsPath
    {
        get
        {
            return ToSavePath(defaultLevel);
        }
    }

    public string ToFieldGroupPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + levelExtension);
    }


    private string ToSavePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName + levelExtension);
    }

    private string Combine(string folder, string name)
    {
        string folderPath = Path.Combine(Application.persistentDataPath, folder);
        return Path.Combine(folderPath, name);
    }

    /// <summary>
    /// Inserts its own dot, so extension is passed without one, unlike levelExtension, which
    /// already includes it.
    /// </summary>
    private string Combine(string folder, string name, string extension)
    {
        return Combine(folder, name + "." + extension);
    }
}
