/*
 * Plays the loader and the game, which cannot run here. Usage: Host <language number> [lines file],
 * run from the folder that holds BepInEx/config/. It starts the plug-in as the loader does, gives
 * the game the language and its lines (`key<TAB>line`), then reads standard input, a line a frame:
 * `map <templateKey> <tileId>` shows a node's comment on the recollection map and prints its text,
 * font asset, size and outline width; any other line is set as a plain text and printed as shown.
 */
using System;
using System.IO;
using System.Reflection;
using Saturnalia.Russian;
using TMPro;
using UnityEngine;

// The loader: create the plug-in and call its Awake.
Plugin plugin = new Plugin();
typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

// The game.
LocalizationManager.Instance = new LocalizationManager { CurrentLanguage = (Language)int.Parse(args[0]) };
if (args.Length > 1)
    foreach (string line in File.ReadAllLines(args[1]))
    {
        string[] pair = line.Split('\t', 2);
        if (pair.Length == 2) LocalizationManager.Instance.Lines[pair[0]] = pair[1];
    }
TMP_FontAsset english = TMP_FontAsset.CreateFontAsset(Font.CreateDynamicFontFromOSFont("Liberation Sans", 36));
Material outlined = new Material(english.material);
outlined.SetFloat("_OutlineWidth", 0.2f);
TMP_Text comment = new TMP_Text { font = english, fontSharedMaterial = outlined, fontSize = 36 };
UIRecollectionMap map = new UIRecollectionMap { NodeComment = comment };
TMP_Text plain = new TMP_Text { font = english, fontSize = 36 };

string input;
while ((input = Console.ReadLine()) != null)
{
    Time.frameCount++;
    string[] words = input.Split(' ');
    if (words.Length == 3 && words[0] == "map")
    {
        map.ShowDescription(words[1], words[2]);
        Console.WriteLine("{0} | {1} | {2} | {3}", comment.text, comment.font.name, comment.fontSize,
            comment.fontSharedMaterial.GetFloat("_OutlineWidth"));
    }
    else
    {
        plain.text = input;
        Console.WriteLine(plain.text);
    }
}
