/*
 * Starts the plug-in once, as the loader does, with the tests' own config and ru/ files, and sets
 * up the game stand-in: its lines, its texts and its recollection map.
 */
using System;
using System.IO;
using System.Reflection;
using Saturnalia.Russian;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Game
{
    internal static readonly TMP_FontAsset English = TMP_FontAsset.CreateFontAsset(Font.CreateDynamicFontFromOSFont("Liberation Sans", 36));

    static Game()
    {
        Directory.CreateDirectory(Path.Combine("BepInEx", "config"));
        File.WriteAllText(Path.Combine("BepInEx", "config", "russian.translation.cfg"), "[General]\nSlot = 2\nNodeCommentSize = 24\n");
        LocalizationManager.Instance = new LocalizationManager();
        string[] lines =
        {
            "comment_goto", "Идти к {0}", "comment_near", "{0} рядом", "comment_en", "Go to {0}",
            "tile_church", "Церковь", "tile_port", "Порт", "tile_ikea", "ИКЕА", "tile_en", "The harbour",
        };
        for (int i = 0; i < lines.Length; i += 2) LocalizationManager.Instance.Lines[lines[i]] = lines[i + 1];
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
    }

    // A text as the game shows it in the given language.
    internal static string Show(string text, Language language = Language.French)
    {
        LocalizationManager.Instance.CurrentLanguage = language;
        TMP_Text shown = new TMP_Text();
        shown.text = text;
        return shown.text;
    }

    // A recollection map whose node comment has the game's own font, an outlined material and size 36.
    internal static UIRecollectionMap Map()
    {
        Material outlined = new Material(English.material);
        outlined.SetFloat("_OutlineWidth", 0.2f);
        return new UIRecollectionMap { NodeComment = new TMP_Text { font = English, fontSharedMaterial = outlined, fontSize = 36 } };
    }

    // What the plug-in logs while action runs.
    internal static string Logged(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
