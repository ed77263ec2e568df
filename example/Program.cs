// The start: does the engine's part for the game's scripts. It builds the first scene, then runs frames,
// reading the host's input as lines from standard input, and prints what the game logs.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.SetPersistentDataPath(System.IO.Path.Combine(AppContext.BaseDirectory, "save"));
        GameScenes.Register();
        SceneManager.LoadScene(GameScenes.First);
        EngineHost.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                switch (words[0])
                {
                    case "click":
                        UIInput.Click(Find(words[1]));
                        break;
                    case "type":
                        Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                        break;
                    case "tap":
                        EngineHost.Tap(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                        EngineHost.Frames(2);
                        break;
                    case "key":
                        EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        EngineHost.Frame();
                        break;
                    case "read":
                        var go = Find(words[1]);
                        Console.WriteLine(words[1] + ": " + (go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text));
                        break;
                    case "scene":
                        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                        break;
                    case "peer":
                        EngineHost.AddPeer();
                        break;
                    case "frames":
                        EngineHost.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                        break;
                    case "quit":
                        return 0;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }

    private static GameObject Find(string name)
        => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
}
