/*
 * Checks the selection screen reached through Play then Online. In manual mode each player keeps
 * at most two perks, and picks are stored in PlayerPrefs. Colour and accessory buttons change the
 * previews.
 */
using UnityEngine;
using Xunit;

public class SelectTests : GameTest
{
    public SelectTests() { Do("click Play", "click Online"); }

    [Fact]
    public void ManualPicksKeepTwoPerPlayer_AThirdReplacesInTurn_ARepickRemoves_AndAreSaved()
    {
        Do("press 2", "click P1Damage", "click P1Defence");
        Assert.Equal(new[] { 0, 1 }, Perks.player1Perks);
        // A third pick replaces slot 0, [0,1] becoming [2,1], and the next replaces slot 1, giving
        // [2,4].
        Do("click P1Critical");
        Assert.Equal(new[] { 2, 1 }, Perks.player1Perks);
        Do("click P1Health");
        Assert.Equal(new[] { 2, 4 }, Perks.player1Perks);
        Assert.Equal(2, PlayerPrefs.GetInt("p1skill0"));
        Assert.Equal(4, PlayerPrefs.GetInt("p1skill1"));
        // Picking a chosen perk again removes it, leaving [4].
        Do("click P1Critical");
        Assert.Equal(new[] { 4 }, Perks.player1Perks);
        Do("click P1Damage");
        Do("click P2Regeneration", "click P2Damage");
        Assert.Equal(new[] { 3, 0 }, Perks.player2Perks);
        Assert.Equal(Color.white, Find<UnityEngine.UI.Image>("P2Damage").color);

        // Playing offline lets Fight load main without a server, and the picks carry over.
        NetworkHandler.instance.playOffline = true;
        Do("click Fight");
        Assert.Equal("main", Application.loadedLevelName);
        Assert.Equal(new[] { 4, 0 }, Perks.player1Perks);
        Assert.Equal(new[] { 3, 0 }, Perks.player2Perks);
    }

    [Fact]
    public void PicksCountOnlyInManualMode()
    {
        // In mode 1 clicks add nothing; mode 3 fills two different perks, and pressing 3 saves
        // skillMode 2.
        Do("press 1", "click P1Damage");
        Assert.Empty(Perks.player1Perks);
        Do("press 3", "click P1Damage");
        Assert.Equal(2, Perks.player1Perks.Count);
        Assert.NotEqual(Perks.player1Perks[0], Perks.player1Perks[1]);
        Assert.Equal(2, PlayerPrefs.GetInt("skillMode"));
    }

    [Fact]
    public void ColourAndAccessoryButtonsDressEachPreview()
    {
        // Colour3 maps to colorList[2], and the accessory clicked after each colour goes to that
        // player, giving acc1 1 and acc2 3.
        Do("click P1Colour3", "click Accessory 2", "click P2Colour5", "click Accessory 8");
        var cs = Tagged<CharSettings>("CharSelect");
        Assert.Equal(cs.colorList[2], cs.p1.color);
        Assert.Equal(cs.colorList[2], cs.color1);
        Assert.Equal(cs.colorList[4], cs.p2.color);
        Assert.Equal(1, cs.acc1);
        Assert.Equal(3, cs.acc2);
        Assert.Same(cs.itemCont.faces[1].sprites, cs.hat1.sprites);
        Assert.Same(cs.itemCont.faces[3].sprites, cs.hat2.sprites);
    }
}
