/*
 * The class that the loader starts. Awake binds the config, makes the Russian font asset from an
 * OS font, loads ru/locationCases.json, installs the name patches and then every [HarmonyPatch]
 * class of the assembly, among them the two below that feed LocationCases.
 */
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace Saturnalia.Russian
{
    [BepInPlugin(Guid, "Russian", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal const string Guid = "russian.translation";

        internal static ManualLogSource Log;
        // Folder of the plug-in's DLL, which holds ru/.
        internal static string BaseDirectory;
        // Number of the game's language whose texts are Russian.
        internal static ConfigEntry<int> CfgSlot;
        internal static ConfigEntry<float> CfgNodeCommentSize;
        internal static TMP_FontAsset RussianFontAsset;

        private void Awake()
        {
            Log = Logger;
            BaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            CfgSlot = Config.Bind("General", "Slot", 1, "Number of the game's language that shows the Russian texts");
            CfgNodeCommentSize = Config.Bind("General", "NodeCommentSize", 30f, "Font size of Russian node comments on the recollection map");
            try
            {
                // An OS font that has Cyrillic.
                RussianFontAsset = TMP_FontAsset.CreateFontAsset(Font.CreateDynamicFontFromOSFont("Arial", 36));
                if (RussianFontAsset == null) Log.LogError("Russian font asset could not be made");
            }
            catch (Exception ex)
            {
                Log.LogError("Russian font asset failed: " + ex.Message);
            }
            LocationCases.Load(BaseDirectory);
            Harmony harmony = new Harmony(Guid);
            NameLocalizer.Install(harmony);
            harmony.PatchAll();
        }

        internal static bool ContainsCyrillic(string s)
        {
            if (s == null) return false;
            foreach (char c in s)
                if (c >= '\u0400' && c <= '\u04FF') return true;
            return false;
        }
    }

    // Every localized key that the game looks up goes to LocationCases.
    [HarmonyPatch(typeof(LocalizationManager), "GetLine")]
    internal static class GetLinePatch
    {
        private static void Postfix(string __0)
        {
            LocationCases.OnGetLine(__0);
        }
    }

    // Brackets the comment display, so LocationCases can give its result a case.
    [HarmonyPatch(typeof(UIRecollectionMap), "CommentDisplay")]
    internal static class CommentDisplayPatch
    {
        private static void Prefix()
        {
            LocationCases.BeforeCommentDisplay();
        }

        private static void Postfix(ref string __result)
        {
            LocationCases.AfterCommentDisplay(ref __result);
        }
    }
}
