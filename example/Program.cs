// The start: registers the scenes, builds the logo and plays the commands of FILE or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.AddAll();
        Engine.StartScene("Bradanor");
        Runner runner = new Runner { paceFlg = true };
        TextReader reader = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Engine.quitFlg && (line = reader.ReadLine()) != null) {
            runner.Run(line);
        }
    }
}
