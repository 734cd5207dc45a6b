using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The console host: builds the scene, then runs one command per line from standard input and
    /// prints the screen whenever it changed. Script errors go to standard error.
    /// </summary>
    public static class Program
    {
        public const string Separator = "----------------------------------------";

        public static int Main()
        {
            Engine.Reset();
            Host host = new Host();
            string shown = "";
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!host.Run(line))
                {
                    Console.Error.WriteLine("unknown command: " + line);
                    continue;
                }
                string screen = host.Screen();
                if (screen != shown)
                {
                    Console.WriteLine(Separator);
                    Console.WriteLine(screen);
                    shown = screen;
                }
            }
            return 0;
        }
    }
}
