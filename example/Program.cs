/*
 * Reads commands from standard input, one a line, and turns each into a call on Scenes, Host or
 * StateMachine, with one frame of game time after every line. The argument "game" runs
 * EngineExample instead and then exits. Scenes.Start must run first so that a scene exists to act
 * on.
 */
using System;
using UnityEngine;

/// <summary>
/// Starts the game and turns typed commands into taps and typing, one a line, each followed by a frame.
/// `game` runs the rules engine example instead.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "game")
        {
            EngineExample.Run();
            return;
        }

        Scenes.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting with a limit of 2 keeps the spaces in the argument. "type
            // TextFieldPassword a b" gives "type" and "TextFieldPassword a b", and the type case
            // then splits that again into the field name and "a b".
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "show": Console.WriteLine(Scenes.Show()); break;
                    case "press": if (!Scenes.Press(arg)) Console.WriteLine("no control " + arg); break;
                    case "type":
                        string[] parts = arg.Split(' ', 2);
                        if (!Scenes.Type(parts[0], parts.Length > 1 ? parts[1] : "")) Console.WriteLine("no field " + parts[0]);
                        break;
                    // "wait 0.3" runs three frames (at t = 0, 0.1 and 0.2), and the frame after
                    // the switch makes four.
                    case "wait": Host.Run(float.Parse(arg)); break;
                    case "open": StateMachine.ChangeState(Enum.Parse<STATES>(arg)); break;
                    case "trigger": StateMachine.Trigger(Enum.Parse<SM_EVENTS>(arg)); break;
                    case "": break;
                    default: Console.WriteLine("commands: show, press TEXT-OR-NAME, type NAME TEXT, wait SECONDS, open STATE, trigger EVENT"); break;
                }
            }
            catch (ArgumentException e)
            {
                // Enum.Parse throws ArgumentException for a name the enum does not have. The
                // message is printed and the loop goes on.
                Console.WriteLine(e.Message);
            }
            // This runs even after empty, unknown or failed lines, so pending scene loads, timers
            // and replies move forward once per line.
            Host.Frame();
        }
    }
}
