// The start: does the engine's part for the game's scripts. It builds the first scene (or the one named by the first
// argument), then runs frames, reading the host's input as lines from standard input, and prints what the game logs.
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.SetPersistentDataPath(System.IO.Path.Combine(AppContext.BaseDirectory, "save"));
        GameScenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : GameScenes.First);
        EngineHost.Frame();
        NetworkConnection peer = null;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // The line after its first n words, as typed.
            string Rest(int n) => line.Trim().Split(' ', n + 1, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(n) ?? "";
            float At(int i) => float.Parse(words[i]);
            int Steps(int i) => words.Length > i ? int.Parse(words[i]) : 10;
            try
            {
                switch (words[0])
                {
                    case "click":
                        UIInput.Click(Find(Rest(1)));
                        break;
                    case "type":
                        Find(words[1]).GetComponent<InputField>().text = Rest(2);
                        break;
                    case "set":
                        Set(Find(words[1]), Rest(2));
                        break;
                    case "tap":
                        EngineHost.Tap(new Vector2(At(1), At(2)));
                        EngineHost.Frames(2);
                        break;
                    case "drag" when words.Length > 6:
                        UIInput.Drag(Find(Rest(6)), new Vector2(At(1), At(2)), new Vector2(At(3), At(4)), Steps(5));
                        break;
                    case "drag":
                        Fingers(Steps(5), t => new[] { Vector2.Lerp(new Vector2(At(1), At(2)), new Vector2(At(3), At(4)), t) });
                        break;
                    case "pinch":
                        Fingers(Steps(5), t => Apart(new Vector2(At(1), At(2)), new Vector2(Mathf.Lerp(At(3), At(4), t) / 2f, 0f)));
                        break;
                    case "turn":
                        Fingers(Steps(5), t => Apart(new Vector2(At(1), At(2)), Quaternion.Euler(0f, 0f, At(4) * t) * new Vector3(At(3) / 2f, 0f, 0f)));
                        break;
                    case "key":
                        foreach (string key in words.Skip(1)) EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), key));
                        EngineHost.Frame();
                        break;
                    case "read":
                        var go = Find(Rest(1));
                        Console.WriteLine(go.name + ": " + (go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text));
                        break;
                    case "scene":
                        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                        break;
                    case "peer" when words.Length == 1:
                        peer = EngineHost.AddPeer();
                        break;
                    case "peer" when words[1] == "leave":
                        EngineHost.DisconnectPeer(NetworkServer.active ? peer : NetworkManager.singleton?.client?.connection);
                        break;
                    case "peer" when words[1] == "open":
                        PeerOpensMatch(words[2]);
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
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException
                || e is InvalidOperationException || e is HttpRequestException)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }

    private static GameObject Find(string name)
        => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    /// <summary>Sets a Slider's value, or a Dropdown's choice by its option's text or index; each raises its onValueChanged.</summary>
    private static void Set(GameObject go, string value)
    {
        if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value);
        else if (go.GetComponent<Dropdown>() is Dropdown dropdown)
        {
            int option = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = option >= 0 ? option : int.Parse(value);
        }
        else throw new ArgumentException(go.name + " is no Slider or Dropdown");
    }

    /// <summary>Two fingers on either side of the centre, the first at centre - arm.</summary>
    private static Vector2[] Apart(Vector2 centre, Vector2 arm) => new[] { centre - arm, centre + arm };

    /// <summary>Fingers touch at where(0) in one frame, move over the given frames to where(1) and lift in the frame after.
    /// One finger also holds mouse button 0, as a touch does on a phone.</summary>
    private static void Fingers(int frames, Func<float, Vector2[]> where)
    {
        Vector2[] last = where(0f);
        for (int i = 0; i <= frames + 1; i++)
        {
            Vector2[] now = where(Math.Min(i, frames) / (float)frames);
            TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
            EngineHost.Touch(0, now.Select((p, f) => new Touch { fingerId = f, position = p, deltaPosition = p - last[f], phase = phase }).ToArray());
            if (now.Length == 1 && i <= frames) EngineHost.Mouse(now[0], 0);
            last = now;
            EngineHost.Frame();
        }
    }

    /// <summary>The other player (the seed's second user) joins a match of the arena on the backend, opens it and
    /// hosts it on the matchmaker, so the game, looking for a match there, joins it as client.</summary>
    private static void PeerOpensMatch(string arena)
    {
        ServerAPI api = ServerAPI.Instance;
        using var http = new HttpClient();
        JsonElement Post(string url, string body) => JsonDocument.Parse(http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"))
            .GetAwaiter().GetResult().EnsureSuccessStatusCode().Content.ReadAsStringAsync().GetAwaiter().GetResult()).RootElement;
        string token = Post(api.GetToken, "{\"userName\":\"opponent\",\"password\":\"opponent\"}").GetProperty("token").GetString();
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        string id = Post(api.JoinMatch + arena, "").GetProperty("id").ToString();
        Post(api.OpenMatch + id, "");
        EngineHost.PeerCreatesMatch(id, 2);
        Console.WriteLine("the other player opened match " + id);
    }
}
