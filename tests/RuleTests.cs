/*
 * Tests one branch at a time of the rules the jobs rest on, through Game's setup and its French
 * default. It also calls the JSON reader and the case loader directly. Tests share the static game
 * state and the frame counter, so the assembly turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Saturnalia.Russian;
using TMPro;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, one test a branch.
public class RuleTests
{
    [Theory]
    [InlineData("Kai", "Кай")]          // й after a vowel
    [InlineData("Rosa", "Роза")]        // з between vowels
    [InlineData("Scevola", "Шевола")]   // sc before e or i
    [InlineData("Chiara", "Киара")]     // ch
    [InlineData("Ghino", "Гино")]       // gh
    [InlineData("Agnese", "Аньезе")]    // gn
    [InlineData("Cesare", "Чезаре")]    // soft c
    [InlineData("Gino", "Джино")]       // soft g
    [InlineData("Gianni", "Джанни")]    // the i after a soft c or g is skipped
    public void LockerNamesAreTransliterated(string name, string expected)
    {
        // Each name follows "12 " because locker labels, a number and then a name, are where
        // unknown names get transliterated.
        Assert.Equal("12 " + expected, Game.Show("12 " + name));
    }

    [Fact]
    public void SizeTaggedAndShortTextsAreLeftAlone()
    {
        // A size-tagged text keeps its name. The bare "Ugo" stays as it is, while "Ugo!" is
        // changed.
        Assert.Equal("<size=125%>Anita", Game.Show("<size=125%>Anita"));
        Assert.Equal("Ugo", Game.Show("Ugo"));
        Assert.Equal("Уго!", Game.Show("Ugo!"));
    }

    [Fact]
    public void NamesJsonSkipsUnderscoreKeysAndOverridesBuiltInNames()
    {
        Assert.Equal("_note Павел", Game.Show("_note Paul"));
    }

    [Fact]
    public void LocationCasesKeepAcronymsAndLatinAndUseOnlyThisCommentInThisFrame()
    {
        UIRecollectionMap map = Game.Map();
        // An all-capital Cyrillic name and a Latin comment come back unchanged.
        Assert.Equal("ИКЕА", map.CommentDisplay("tile_ikea"));
        Assert.Equal("The harbour", map.CommentDisplay("tile_en"));

        // A place looked up before the comment, in the same frame, is not taken as its place, so
        // the port stays nominative.
        LocalizationManager.Instance.GetLine("tile_church");
        map.ShowDescription("comment_goto", "tile_port");
        Assert.Equal("Идти к порт", map.NodeComment.text);

        // The template is looked up in the old frame, so after the frame bump the church gets only
        // its lowered first letter.
        LocalizationManager.Instance.GetLine("comment_goto");
        Time.frameCount++;
        Assert.Equal("церковь", map.CommentDisplay("tile_church"));
    }

    [Fact]
    public void MissingOrMalformedRuFileIsLoggedAndNotFatal()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Assert.Contains("locationCases.json not found", Game.Logged(() => LocationCases.Load(dir)));
        Directory.CreateDirectory(Path.Combine(dir, "ru"));
        // The object is never closed, so parsing throws "',' or '}'" at the end, and Load logs
        // this instead of throwing.
        File.WriteAllText(Path.Combine(dir, "ru", "locationCases.json"), "{ \"dat\": { \"tile_port\": \"порту\" ");
        Assert.Contains("Failed to load", Game.Logged(() => LocationCases.Load(dir)));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void JsonReadsEveryKindOfValue()
    {
        // The key "s" appears twice, and the later "b" wins. Numbers come back as double, hence
        // 1.0 in the array.
        Dictionary<string, object> root = SimpleJson.ParseObject(
            " { \"s\": \"a\", \"e\": \"a\\\"\\n\\u0416\", \"n\": -1.5e1, \"t\": true, \"f\": false, \"z\": null, \"a\": [1, {}], \"s\": \"b\" } ");
        Assert.Equal("a\"\nЖ", root["e"]);
        Assert.Equal("b", root["s"]);
        Assert.Equal(-15.0, root["n"]);
        Assert.Equal(true, root["t"]);
        Assert.Equal(false, root["f"]);
        Assert.Null(root["z"]);
        Assert.Equal(new List<object> { 1.0, new Dictionary<string, object>() }, (List<object>)root["a"]);
    }

    /// <summary>
    /// Each row reaches a different throw: a root that is not an object, a trailing comma, a
    /// missing colon, an unknown escape, an unclosed string, a bare word, and a second object.
    /// </summary>
    [Theory]
    [InlineData("[1]")]
    [InlineData("{\"a\": 1,}")]
    [InlineData("{\"a\" 1}")]
    [InlineData("{\"a\": \"\\x\"}")]
    [InlineData("{\"a\": \"b}")]
    [InlineData("{\"a\": nope}")]
    [InlineData("{} {}")]
    public void MalformedJsonThrows(string json)
    {
        Assert.Throws<FormatException>(() => SimpleJson.ParseObject(json));
    }

    [Fact]
    public void FontSwapSavesOnceAndRestoresOnlyWhatItSwapped()
    {
        UIRecollectionMap map = Game.Map();
        TMP_Text comment = map.NodeComment;
        Material outlined = comment.fontSharedMaterial;
        map.ShowDescription("comment_near", "tile_port");
        // The second Russian show must not save the already swapped font as the original, or the
        // English show could not bring the original back.
        map.ShowDescription("comment_near", "tile_port");
        map.ShowDescription("comment_en", "tile_en");
        Assert.Same(Game.English, comment.font);
        Assert.Same(outlined, comment.fontSharedMaterial);

        map.ShowDescription("comment_near", "tile_port");
        TMP_FontAsset other = TMP_FontAsset.CreateFontAsset(Font.CreateDynamicFontFromOSFont("Other", 36));
        // A font set by hand while the Russian font is shown is left in place when an English
        // comment follows.
        comment.font = other;
        map.ShowDescription("comment_en", "tile_en");
        Assert.Same(other, comment.font);
    }
}
