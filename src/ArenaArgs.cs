/*
 * Holds arena launch arguments as "-arena", an arena value and a player count, either built by the
 * two-argument constructor or read from the command line by ReadArgs; ArenaId and PlayerCount
 * parse these strings on each access and throw unless they are integers.
 */
using System;
using UnityEngine;

public class ArenaArgs
{
    private const string arenaParameterName = "-arena";

    private string[] args = null;
    private bool containsArenaArgs;

    public ArenaArgs()
    {

    }

    public ArenaArgs(string arenaName, int playerCount)
    {
        containsArenaArgs = true;
        args = new string[3];

        args[0] = arenaParameterName;
        args[1] = arenaName;
        args[2] = playerCount.ToString();
    }

    public bool ContainsArenaArgs { get => containsArenaArgs; }
    public string[] ArgsList { get => args; }
    public int ArenaId { get => int.Parse(args[1]); }
    public int PlayerCount { get => int.Parse(args[2]); }
    public string ArgsText
    {
        get
        {
            string arenaArgsText = string.Empty;

            for (int i = 0; i < args.Length; i++)
            {
                // Each entry gets a trailing space, so the result looks like "-arena 5 2 ".
                arenaArgsText += (args[i] + " ");
            }

            return arenaArgsText;
        }
    }

    public void ReadArgs()
    {
        string[] argsList = Environment.GetCommandLineArgs();

        if (argsList == null)
        {
            containsArenaArgs = false;
            return;
        }

        args = new string[3];

        // Entry 0 of the command line is the program path, so a match needs at least four entries
        // with "-arena" second; on a miss, args stays three nulls.
        if ((argsList.Length < args.Length + 1) || (argsList[1] != arenaParameterName))
        {
            containsArenaArgs = false;
            return;
        }

        containsArenaArgs = true;

        for (int i = 0; i < args.Length; i++)
        {
            args[i] = argsList[i + 1];
        }
    }
}
