// Stand-in for Unity's player (see README): makes the first scene, runs the frame loop and reads the player's commands.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            var commands = new Commands(Console.Out);
            Commands.CreateScene();
            Engine.Run(commands.SettleSeconds);
            commands.Run(input);
            return 0;
        }
    }
}
