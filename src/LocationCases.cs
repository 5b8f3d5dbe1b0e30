/*
 * Gives Russian location names in node comments their grammatical case, and depends on calls
 * arriving in a fixed order. Load fills Dat (tile id to dative form) and TemplateCase (template
 * key to case name) from ru/locationCases.json. While a comment is built, OnGetLine sees each
 * localized key and records either a template's case with the current frame or the last tile id.
 * BeforeCommentDisplay must run first to clear the tile id, and AfterCommentDisplay consumes and
 * clears both values to rewrite the finished text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;

namespace Saturnalia.Russian
{
    // Grammar patch: in Russian, location names in comments need a grammatical case.
    //
    //   • a template marked "dat" in ru/locationCases.json "templateCases", with a tile id
    //     seen in the same comment -> the whole text becomes the "dat" (dative) form
    //   • otherwise the first letter of a Cyrillic result is lowercased
    //     (unless the first two letters are uppercase)
    internal static class LocationCases
    {
        private static string _pendingCase;
        private static string _lastTileId;

        internal static void Load(string baseDirectory)
        {
            string path = Path.Combine(baseDirectory, "ru", "locationCases.json");
            if (!File.Exists(path))
            {
                // Without the file both maps stay empty, so AfterCommentDisplay only ever
                // lowercases.
                Plugin.Log.LogWarning("locationCases.json not found: " + path + " (locations stay in nominative)");
                return;
            }
            try
            {
                Dictionary<string, object> root = SimpleJson.ParseObject(File.ReadAllText(path, Encoding.UTF8));
                Fill(root, "dat", Dat);
                Fill(root, "templateCases", TemplateCase);
                Plugin.Log.LogInfo(string.Format("Loaded locationCases: dat={0}, templates={1}", Dat.Count, TemplateCase.Count));
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError(string.Format("Failed to load {0}: {1}", path, ex));
            }
        }

        private static void Fill(Dictionary<string, object> root, string key, Dictionary<string, string> target)
        {
            object node;
            if (!root.TryGetValue(key, out node)) return;
            Dictionary<string, object> dict = node as Dictionary<string, object>;
            if (dict == null) return;
            foreach (KeyValuePair<string, object> kv in dict)
            {
                string value = kv.Value as string;
                // Non-string and empty values are skipped, and a repeated key keeps the later
                // value.
                if (value != null && value.Length > 0) target[kv.Key] = value;
            }
        }

        // --- called for each localized line key ---
        internal static void OnGetLine(string key)
        {
            if (string.IsNullOrEmpty(key)) return;
            string cas;
            // A key found in both maps is treated only as a template.
            if (TemplateCase.TryGetValue(key, out cas))
            {
                _pendingCase = cas;
                _pendingFrame = Time.frameCount;
            }
            else if (Dat.ContainsKey(key))
            {
                _lastTileId = key;
            }
        }

        // --- hooks bracketing the comment display ---
        internal static void BeforeCommentDisplay()
        {
            _lastTileId = null;     // only the comment's own text counts
        }

        internal static void AfterCommentDisplay(ref string result)
        {
            // The frame check drops a case left over from an earlier frame. Because _pendingFrame
            // starts at -1, no case applies before a template has been seen.
            string cas = (_pendingFrame == Time.frameCount) ? _pendingCase : null;
            string tileId = _lastTileId;
            _pendingCase = null;
            _lastTileId = null;
            // Both fields are already cleared at this point, so text without Cyrillic still resets
            // the state for the next comment.
            if (string.IsNullOrEmpty(result) || !Plugin.ContainsCyrillic(result)) return;

            string dat;
            // The case name must match "dat" exactly, while keys in the file match regardless of
            // case.
            if (cas == "dat" && tileId != null && Dat.TryGetValue(tileId, out dat))
            {
                result = dat;       // full dative form; no further changes
                return;
            }
            // otherwise lowercase the leading letter
            result = LowerFirst(result);
        }

        private static string LowerFirst(string s)
        {
            // For example, "Дом" becomes "дом", "ИК" stays as it is, and a single capital letter
            // is lowercased.
            if (s.Length == 0 || !char.IsUpper(s[0])) return s;
            // skip acronyms — only lowercase when the 2nd letter is not uppercase
            if (s.Length > 1 && char.IsUpper(s[1])) return s;
            return char.ToLowerInvariant(s[0]) + s.Substring(1);
        }

        private static readonly Dictionary<string, string> Dat = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> TemplateCase = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // a template case only applies within the frame it was seen in
        private static int _pendingFrame = -1;
    }
}
