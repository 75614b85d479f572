// The start: a console stand-in of the Unity player. It registers the scene table (build order) and
// the prefab table, runs the game's [RuntimeInitializeOnLoadMethod] methods, loads scene 0, then
// reads commands from standard input, one a line (echoed as "> command" when the input is a file
// or a pipe, so the transcript shows what each command printed):
//   wait S          advance S seconds of game time
//   click NAME [N]  pointer down, up and click on the active object named NAME, N times 0.1 s apart
//   swipe NAME DX   pointer down, drag DX pixels, pointer up
//   show            print the active objects with their texts and sprite names
//   quit            stop (so does the end of input)
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Engine.AddScene("Logo", LogoScene.Load);
        Engine.AddScene("CatStage", CatStageScene.Load);
        Engine.AddScene("Menu", MenuScene.Load);
        Engine.AddScene("Donate", DonateScene.Load);
        Engine.AddScene("Stage", StageScene.Load);
        Engine.AddScene("Story", StoryScene.Load);
        Engine.AddScene("GamePlay", GamePlayScene.Load);
        Engine.AddScene("Explosion", ExplosionScene.Load);
        MenuScene.AddPrefabs();
        ExplosionScene.AddPrefabs();
        ResultScene.AddPrefabs();
        Engine.Boot(typeof(SickGod).Assembly);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Run(words);
        }
    }

    static void Run(string[] words)
    {
        string command = words[0];
        string[] args = words.Skip(1).ToArray();
        int count = 1;
        if (command == "click" && args.Length > 1 && int.TryParse(args[^1], out int times))
        {
            count = times;
            args = args[..^1];
        }
        float number = 0f;
        if (command == "swipe" && args.Length > 1 && float.TryParse(args[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) args = args[..^1];
        string name = string.Join(" ", args);

        switch (command)
        {
            case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Wait(seconds);
                break;
            case "click":
                for (int i = 0; i < count; i++)
                {
                    if (i > 0) Engine.Wait(0.1f);
                    if (Target(name) is GameObject go) Engine.Click(go);
                }
                break;
            case "swipe":
                if (Target(name) is GameObject dragged) Engine.Swipe(dragged, number);
                break;
            case "show":
                Console.Write(Engine.Show());
                break;
            default:
                Console.WriteLine("commands: wait S | click NAME [N] | swipe NAME DX | show | quit");
                break;
        }
    }

    static GameObject Target(string name)
    {
        GameObject go = Engine.Find(name);
        if (go == null) Console.WriteLine("no active object named " + name);
        return go;
    }
}
