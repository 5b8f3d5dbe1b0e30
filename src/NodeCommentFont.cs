/*
 * After the recollection map shows a node description, picks the font and size of its NodeComment
 * text from whether that text contains Cyrillic.
 */
using System;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace Saturnalia.Russian
{
    // Node comment of UIRecollectionMap: switch its font (and material) between
    // English and Russian per the text, and set the size per language.
    [HarmonyPatch(typeof(UIRecollectionMap), "ShowDescription")]
    internal static class NodeCommentFont
    {
        private static float _originalSize = -1f;

        private static void Postfix(UIRecollectionMap __instance)
        {
            try
            {
                // The field is read by reflection; a missing field, or a value that is not a
                // TMP_Text, ends the call.
                TMP_Text text = AccessTools.Field(typeof(UIRecollectionMap), "NodeComment")
                                    ?.GetValue(__instance) as TMP_Text;
                if (text == null) return;

                // The first size seen is kept for all instances, and English text returns to it
                // after a Russian size has been applied.
                if (_originalSize < 0f) _originalSize = text.fontSize;

                bool russian = Plugin.ContainsCyrillic(text.text);
                FontSwap.Apply(text, russian);
                text.fontSize = russian ? Plugin.CfgNodeCommentSize.Value : _originalSize;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("[NodeComment] failed: " + ex.Message);
            }
        }
    }
}
