// The ways through the game the tests share, typed as a player would, and the stage data they read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

static class Flows
{
    /// <summary>Save data of a player who finished the cat tutorial and cleared the given stages.</summary>
    public static (string, object) Story1(int progress, string items = Game.NoItems) => ("SickGod_Story1", progress + ":" + items);

    public static (string, object) Story2(int progress, string items = Game.NoItems) => ("SickGod_Story2", progress + ":" + items);

    /// <summary>Skips the logo and the sponsors' clips and waits for the menu to open.</summary>
    public static List<string> ToMenu(this Game game) => game.Run("wait 5", "click fullPanel 3", "wait 6");

    /// <summary>From the menu's Play page into the world screen, then the shown world's stages.</summary>
    public static List<string> ToStageScreen(this Game game) => game.Run("click btnMain", "wait 6", "click btnWindow", "wait 5");

    /// <summary>From the logo to the gameplay of the next stage to play, skipping its story.</summary>
    public static List<string> ToGamePlay(this Game game)
    {
        game.ToMenu();
        game.ToStageScreen();
        return game.Run("click btnPlay", "wait 5", "click btnSkip", "wait 2");
    }

    /// <summary>The stage's sick sentences (GameText/Question/code).</summary>
    public static string[] Sick(string code)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "GameText", "Question", code + ".json");
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
        return doc.RootElement.GetProperty("sickOptions").EnumerateArray().Select(o => o.GetProperty("sickText").GetString()).ToArray();
    }

    /// <summary>Shown option balloons as (balloon name, text); a balloon whose text is hidden has none.</summary>
    public static List<(string option, string text)> Options(this Game game)
    {
        var options = new List<(string, string)>();
        string current = null;
        int depth = 0;
        foreach (string line in game.Show())
        {
            string name = line.TrimStart();
            int indent = line.Length - name.Length;
            if (name.StartsWith("option"))
            {
                current = name;
                depth = indent;
                options.Add((current, null));
            }
            else if (current != null && indent <= depth) current = null;
            else if (current != null && name.StartsWith("text \"")) options[^1] = (current, name.Substring(6, name.Length - 7));
        }
        return options;
    }

    /// <summary>Picks the sick option of each question until the given line is printed.</summary>
    public static void AnswerSick(this Game game, string[] sick, string until)
    {
        for (int i = 0; i < 40 && !game.Transcript.Contains(until); i++)
        {
            var shown = game.Options().Where(o => sick.Contains(o.text)).ToList();
            if (shown.Count > 0) game.Do("click " + shown[0].option);
            game.Do("wait 1.5");
        }
        Assert.Contains(until, game.Transcript);
    }

    /// <summary>Waits for the next question and picks one of its sane options; returns what the click printed.</summary>
    public static List<string> AnswerWrong(this Game game, string[] sick)
    {
        var options = game.Options();
        for (int i = 0; i < 10 && options.Count == 0; i++)
        {
            game.Do("wait 0.5");
            options = game.Options();
        }
        return game.Do("click " + options.First(o => !sick.Contains(o.text)).option);
    }
}
