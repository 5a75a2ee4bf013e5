// The start: does the Unity player's part. It builds the scenes that the editor made, runs the frame loop, turns typed lines
// into input and prints the log and, when it changes, the active view with its texts.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Player: type 'help' for the commands.");
            PlayerHost.Start();
            PlayerHost.Run(Console.In);
            return 0;
        }
    }
}
