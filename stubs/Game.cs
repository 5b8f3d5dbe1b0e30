/*
 * Stand-in for the game's own classes that the plug-in reads or patches: its languages, the
 * localization manager with the current language's lines, and the recollection map that shows a
 * node's comment. The members that the plug-in patches are not inlined, so a patch is always seen.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public enum Language
{
    English,
    Italian,
    French,
    German,
    Spanish,
}

public class LocalizationManager
{
    public static LocalizationManager Instance;

    public Language CurrentLanguage;

    // The current language's lines by key.
    public readonly Dictionary<string, string> Lines = new Dictionary<string, string>();

    // The line for key, or the key itself where the table has none.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetLine(string key)
    {
        string line;
        return Lines.TryGetValue(key, out line) ? line : key;
    }
}

public class UIRecollectionMap : MonoBehaviour
{
    public TMP_Text NodeComment;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowDescription(string templateKey, string tileId)
    {
        NodeComment.text = string.Format(LocalizationManager.Instance.GetLine(templateKey), CommentDisplay(tileId));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string CommentDisplay(string tileId)
    {
        return LocalizationManager.Instance.GetLine(tileId);
    }
}
