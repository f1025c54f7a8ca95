/*
 * Builds the menu, or the scene named by the first argument, then runs frames and treats each
 * console line as a command until input ends. "wait" runs the engine for a number, "load" rebuilds
 * a scene, and "move" sets an object's position. Any other line names an object and one of its
 * public methods, called with parsed arguments. A failing command prints its exception's type and
 * message, and reading goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: loads the menu or a level, runs its frames on the stand-in engine and hands on typed
/// commands, as the engine's buttons, animations and the player's stick would.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "menu");
        Engine.Trace = Console.Out;
        Engine.Run(0);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Extra spaces are dropped, so a blank line gives no words and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0)
                {
                    Command(words);
                }
            }
            catch (Exception e)
            {
                // A missing word, a bad number or an exception from an invoked method all end up
                // here.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                return;
            case "load":
                Load(words[1]);
                Engine.Run(0);
                return;
        }
        bool move = words[0] == "move";
        // For "move" the object name is the second word, as in "move Player 1 2 3"; for any other
        // command it is the first.
        GameObject target = Engine.Find(words[move ? 1 : 0]);
        if (target == null)
        {
            Console.WriteLine("unknown object or command: " + words[move ? 1 : 0]);
            return;
        }
        if (move)
        {
            target.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
            return;
        }
        // A public method of the object's components, else of the GameObject itself.
        foreach (object o in target.GetComponents<Component>().Append<object>(target))
        {
            // Methods are matched by name and parameter count only. Components are searched before
            // the GameObject, and the first match wins. With one word, ElementAtOrDefault gives
            // null, so nothing matches.
            MethodInfo method = o.GetType().GetMethods().FirstOrDefault(m => m.Name == words.ElementAtOrDefault(1) && !m.IsGenericMethod && m.GetParameters().Length == words.Length - 2);
            if (method != null)
            {
                object[] args = method.GetParameters().Select((p, i) => Parse(words[i + 2], p.ParameterType)).ToArray();
                // DoNotWrapExceptions makes the method's own exception type reach the catch in
                // Main, not TargetInvocationException.
                method.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
        }
        Console.WriteLine("unknown method: " + words[0] + " " + words.ElementAtOrDefault(1));
    }

    /// <summary>
    /// Ints, floats, true/false, or x,y,z vectors.
    /// </summary>
    static object Parse(string word, Type type)
    {
        if (type == typeof(Vector3))
        {
            // "1,2,3" gives (1, 2, 3); fewer than three parts throws.
            float[] v = word.Split(',').Select(Number).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Load(string scene)
    {
        // Building a scene is not something a player sees.
        TextWriter trace = Engine.Trace;
        // The earlier writer is put back afterwards, even for an unknown scene.
        Engine.Trace = null;
        if (scene == "menu")
        {
            Scenes.Menu();
        }
        else if (scene == "level")
        {
            Scenes.Level();
        }
        else
        {
            Console.WriteLine("unknown scene: " + scene);
        }
        Engine.Trace = trace;
    }
}
