/*
 * Runs each job end to end through the game's own calls. It relies on the setup in Game, whose
 * config sets Slot to 2, the language French, which is also Game.Show's default.
 */
using TMPro;
using UnityEngine;
using Xunit;

// One test a job, through the game stand-in's calls.
public class JobTests
{
    [Fact]
    public void NamesTurnCyrillicAtTheConfiguredSlotOnly()
    {
        Assert.Equal("Анита and Марко", Game.Show("Anita and Marco"));
        TMP_Text text = new TMP_Text();
        // Text given through SetText is changed just like text set through the property.
        text.SetText("Claudia waits");
        Assert.Equal("Клаудия waits", text.text);
        Assert.Equal("Anita and Marco", Game.Show("Anita and Marco", Language.English));
    }

    [Fact]
    public void LockerLabelsTransliterateUnknownNamesOnly()
    {
        Assert.Equal("12 Марта", Game.Show("12 Marta"));
        Assert.Equal("<b>3 Items</b>", Game.Show("<b>3 Items</b>"));
        Assert.Equal("7 Dante", Game.Show("7 Dante"));
    }

    [Fact]
    public void DatTemplateGivesTheDativeOtherwiseTheFirstLetterIsLowered()
    {
        UIRecollectionMap map = Game.Map();
        // Starts a new frame, since the comment lookups are matched within one frame.
        Time.frameCount++;
        map.ShowDescription("comment_goto", "tile_church");
        // The goto template gives the dative; the near template only lowers the first letter of
        // the nominative.
        Assert.Equal("Идти к церкви", map.NodeComment.text);
        map.ShowDescription("comment_near", "tile_church");
        Assert.Equal("церковь рядом", map.NodeComment.text);
    }

    [Fact]
    public void NodeCommentTakesTheRussianFontAndSizeAndGivesThemBack()
    {
        UIRecollectionMap map = Game.Map();
        TMP_Text comment = map.NodeComment;
        Material outlined = comment.fontSharedMaterial;
        map.ShowDescription("comment_near", "tile_port");
        // The Russian font asset and its material are swapped in, yet the outline width 0.2 is
        // carried over. The size 24 comes from NodeCommentSize in the test config.
        Assert.Equal("Arial SDF", comment.font.name);
        Assert.Equal("Arial Material", comment.fontSharedMaterial.name);
        Assert.Equal(0.2f, comment.fontSharedMaterial.GetFloat("_OutlineWidth"));
        Assert.Equal(24f, comment.fontSize);

        // An English comment brings back the very same font asset and material object, and the
        // size 36.
        map.ShowDescription("comment_en", "tile_en");
        Assert.Same(Game.English, comment.font);
        Assert.Same(outlined, comment.fontSharedMaterial);
        Assert.Equal(36f, comment.fontSize);
    }
}
