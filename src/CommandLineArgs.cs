/*
 * Combines the process command-line arguments with arguments added at runtime and checks whether a
 * name is present, ignoring case and dashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CommandLineArgs
{
    private static List<string> _additionnalArgs = new();
    public static List<string> Args
    {
        get
        {
            var args = Environment.GetCommandLineArgs().ToList();
            // Union drops duplicates, so an argument that is repeated appears only once.
            return args.Union(_additionnalArgs).ToList();
        }
        set
        {
            
        }
    }
    
    public static bool Contains(string arg) => Args.Any(x => x.ToLower().Replace("-", "") == arg.ToLower());

    public static void Add(string arg)
    {
        _additionnalArgs.Add(arg);
    }
}
