// The start: boots the stand-in device with the app and gives it the console as screen and touch.
using System;
using Android.StandIn;

namespace Telmezo.Launcher
{
    static class Program
    {
        /// <summary>
        /// Reads one command per console line until input ends, the device reports it has exited,
        /// or "quit" or "exit" is typed. The screen is printed once at start and again after each
        /// known command, including commands that failed with a caught exception.
        /// </summary>
        static int Main()
        {
            // The app is handed to the device as the assembly that holds GlobalApplication.
            var device = Device.Start(typeof(Telmezo.Droid.GlobalApplication).Assembly);
            Console.WriteLine(device.Screen());
            string line;
            // HasExited is checked before reading, so no further line is read once the device has
            // exited.
            while (!device.HasExited && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                // The line is split into at most two parts, the verb and the untouched remainder.
                // For example, "type search hello world" gives verb "type", rest "search hello
                // world" and args ["search", "hello", "world"]. Because the line is trimmed and
                // not empty, parts[0] always exists.
                var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                // Only the verb is lowercased, so "TAP" works while the arguments keep their case.
                var verb = parts[0].ToLowerInvariant();
                var rest = parts.Length > 1 ? parts[1].Trim() : "";
                var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // This check sits outside the switch, so its break leaves the while loop and
                // reaches Stop.
                if (verb == "quit" || verb == "exit") break;
                try
                {
                    switch (verb)
                    {
                        case "screen": device.WaitIdle(); break;
                        // The second number is optional and defaults to 0; the same holds for
                        // link.
                        case "tap": device.Tap(args[0], args.Length > 1 ? int.Parse(args[1]) : 0); break;
                        // The text is split on the first space only, so the typed text keeps its
                        // inner spaces. For example, "type search hello world" calls
                        // Type("search", "hello world").
                        case "type": { var t = rest.Split(' ', 2); device.Type(t[0], t.Length > 1 ? t[1] : ""); break; }
                        case "enter": device.Enter(args[0]); break;
                        case "select": device.Select(args[0], int.Parse(args[1])); break;
                        case "item": device.Item(args[0], int.Parse(args[1])); break;
                        case "longitem": device.LongItem(args[0], int.Parse(args[1])); break;
                        // Button, menu and tab take the whole remainder, so their names may
                        // contain spaces.
                        case "button": device.Button(rest); break;
                        case "menu": device.Menu(rest); break;
                        case "back": device.Back(); break;
                        case "home": device.Home(); break;
                        case "up": device.Up(); break;
                        case "scroll": device.Scroll(args[0], int.Parse(args[1])); break;
                        case "drag": device.Drag(args[0], int.Parse(args[1]), int.Parse(args[2])); break;
                        case "doubletap": device.DoubleTap(args[0]); break;
                        case "touch": device.Touch(float.Parse(args[0]), float.Parse(args[1])); break;
                        case "refresh": device.Refresh(args[0]); break;
                        case "link": device.Link(args[0], args.Length > 1 ? int.Parse(args[1]) : 0); break;
                        case "tab": device.Tab(rest); break;
                        case "widget": Console.WriteLine(device.Widget()); break;
                        case "widgettap": device.WidgetTap(int.Parse(args[0])); break;
                        case "online": device.Online = true; break;
                        case "offline": device.Online = false; break;
                        // Restart returns a new device; later commands and the final Stop go to
                        // it.
                        case "restart": device = device.Restart(); break;
                        // An empty argument sets the account to null.
                        case "google": device.GoogleAccount = rest.Length > 0 ? rest : null; break;
                        case "wait": if (!device.WaitFor(rest)) Console.WriteLine("(not seen: " + rest + ")"); break;
                        // Here continue skips the screen print that every other command gets.
                        default: Console.WriteLine("unknown command: " + verb); continue;
                    }
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
                {
                    // Missing arguments (IndexOutOfRangeException from args) and unparsable
                    // numbers (FormatException) land here along with InvalidOperationException.
                    // Any other exception is not caught and ends Main.
                    Console.WriteLine("! " + e.Message);
                }
                Console.WriteLine(device.Screen());
            }
            device.Stop();
            // Main returns 0 whether it stopped on quit, on end of input or on device exit.
            return 0;
        }
    }
}
