using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalMatchTests : GameTest
{
    /// <summary>
    /// Key 1 selects the mode with no skills, so damage and stamina follow the base values the
    /// asserts use.
    /// </summary>
    static void NoSkills()
    {
        Do("press 1");
        Assert.Empty(Perks.player1Perks);
    }

    [Fact]
    public void TheBellRingsAndKeysCountOnlyAfterTheCountdown()
    {
        // At 1 s the countdown is still running: the start sound has played, but the y press must
        // not spend stamina.
        Do("click Play", "click Local", "wait 1", "press y");
        Assert.Contains("[sound] start", output.ToString());
        Assert.Equal(100, Stamina(1));
        Assert.False(Server.started);
        Do("wait 2", "press y");
        Assert.True(Server.started);
        Assert.Contains("[sound] go", output.ToString());
        // A punch costs 20 stamina, taking 100 to 80.
        Assert.Equal(80, Stamina(1));
    }

    [Fact]
    public void APunchLandsAfterAFifthOfASecond_ABlockStopsIt_AndTheBarsFollow()
    {
        LocalRound();
        NoSkills();
        Do("press n");
        float hp = Health(1);
        // Damage lies between 5 and 12, so health ends between 88 and 95.
        Assert.InRange(hp, 88, 95);
        // Bars scale to value / 100; for example, 92 health gives a scale of 0.92.
        Assert.Equal(hp, Tagged<UIServer>("UIServer").hp1.transform.localScale.x * 100, 3);
        Assert.Equal(80, Tagged<UIServer>("UIServer").stamina2.transform.localScale.x * 100, 3);
        Assert.Contains(Engine.objects, o => o.name == "Blood(Clone)" && o.activeSelf);
        Assert.Contains("[sound] punch0_", output.ToString());

        Do("wait 0.2");
        // Y is held for a single frame, so the check 0.15 s later falls before the punch lands at
        // 0.2 s.
        Input.Set(KeyCode.Y, true);
        Host.Frame();
        Input.Set(KeyCode.Y, false);
        Do("wait 0.15");
        Assert.Equal(100, Health(2), 0);
        Do("wait 0.5");
        Assert.True(Health(2) < 95);
        hp = Health(1);
        // S is held through player 2's punch: player 1 blocks and loses at most a point.
        Input.Set(KeyCode.S, true);
        Do("press n");
        Input.Set(KeyCode.S, false);
        Assert.InRange(Health(1), hp, hp + 1);
        // A blocked hit costs the blocker some stamina, between 1 and 15.
        Assert.InRange(Stamina(1), 85, 99);
        Assert.Contains("[sound] block0_", output.ToString());
        Assert.Contains(Engine.objects, o => o.name == "BlockSpark(Clone)" && o.activeSelf);
        Do("wait 1");
        Assert.Equal(100, Stamina(1));
    }

    [Fact]
    public void PunchingWithoutStaminaExhaustsAndLocksThatPlayersKeys()
    {
        LocalRound();
        // Five punches at 20 each empty the bar.
        Do("press y", "press y", "press y", "press y", "press y");
        Assert.Equal(0, Stamina(1), 1);
        Do("press y");
        Assert.True(Server.exhaustDelay1 > 0);
        float hp = Health(2);
        // While exhausted, that player's punch key does nothing.
        Do("press y");
        Assert.InRange(Health(2), hp, hp + 1);
        // After 0.5 s the lock has lifted and punches land again.
        Do("wait 0.5", "press y");
        Assert.True(Health(2) < hp);
    }

    [Fact]
    public void BlockingUntilStaminaRunsOutExhausts()
    {
        LocalRound();
        NoSkills();
        // A malformed hold must throw and leave L released, or later steps would see it held.
        Assert.Throws<ArgumentException>(() => Host.Execute("hold l nokey 1"));
        Assert.False(Input.GetKey(KeyCode.L));
        // 5.3 s of blocking is enough to drain the bar from full.
        Do("hold l 5.3");
        Assert.True(Server.exhaustDelay2 > 0);
        Assert.Equal("False", Server.player2.GetComponent<Animator>().parameters["blocking"].ToString());
    }

    static void Punches(string key, int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Health is reset before each hit so no punch ends the round; 0.3 s lets the punch
            // land before the next one.
            Server.p1Stats.health = Server.p2Stats.health = 100;
            Do("press " + key, "wait 0.3");
        }
    }

    [Fact]
    public void HitsInARowMakeCombosThenPerfect_FiveBlocksEachAreConsistent_TenArePerfectDef()
    {
        LocalRound();
        NoSkills();
        Punches("y", 4);
        Assert.Equal("x4", Combo(1));
        Punches("y", 1);
        Assert.Equal("combo", Text(1));
        Punches("y", 5);
        Assert.Equal("perfect", Text(1));
        Assert.Equal("x10", Combo(1));
        // With no hit for 5 s the combo count clears.
        Do("wait 5.1");
        Assert.Equal("", Combo(1));

        Perks.player1Perks.Add(1);
        Perks.player2Perks.Add(1);
        // X blocks for player 1 and M for player 2. Five blocks each give the consistent sound,
        // and player 1's tenth gives perfect def.
        Input.Set(KeyCode.X, true);
        Punches("n", 5);
        Input.Set(KeyCode.X, false);
        Input.Set(KeyCode.M, true);
        Punches("y", 5);
        Input.Set(KeyCode.M, false);
        Assert.Contains("[sound] consistent", output.ToString());
        Input.Set(KeyCode.X, true);
        Punches("n", 5);
        Assert.Equal("perfect def", Text(1));
    }

    [Fact]
    public void AHitOfTwelveIsHeavy()
    {
        LocalRound();
        NoSkills();
        // Damage is random, so punch until a 12-point hit shows heavy, capped at 60 tries.
        for (int i = 0; i < 60 && Text(2) != "heavy"; i++)
            Punches("k", 1);
        Assert.Equal("heavy", Text(2));
    }

    [Fact]
    public void ZeroHealthEndsTheRound_TrophiesCount_BestOfThree()
    {
        LocalRound();
        NoSkills();
        // Any punch deals at least 5, so this one ends the round.
        Server.p2Stats.health = 5;
        Do("press y");
        Assert.True(Server.gameOver);
        Assert.Equal("flawless", Text(1));
        Assert.Equal(new[] { true, false }, Trophies(1));
        // After 3 s the next round starts with full health and a fresh countdown.
        Do("wait 3");
        Assert.False(Server.gameOver);
        Assert.Equal(100, Health(2));
        Assert.True(Server.startTimer > 2);

        // Player 2 lands a hit first, so this win is not flawless and shows winner.
        Do("wait 3", "press n", "wait 0.3");
        Server.p2Stats.health = 5;
        Do("press y");
        Assert.Equal("winner", Text(1));
        Assert.Equal(new[] { true, true }, Trophies(1));
        // The second trophy ends the match, and the score is already back to 0.
        Assert.Equal(0, Server.score1);
        Do("wait 3");
        Assert.Equal(new[] { false, false }, Trophies(1));

        Do("wait 3", "press n", "wait 0.3");
        Server.p1Stats.health = 5;
        // A single hit shows no combo count.
        Do("press n");
        Assert.Equal("flawless", Text(2));
        Assert.Equal("", Combo(2));
    }

    [Fact]
    public void FightersWearTheirLooksAndSoundPacks_UpAndDownRecolour()
    {
        LocalRound();
        var cs = Tagged<CharSettings>("CharSelect");
        var ic = Server.GetComponent<ItemCont>();
        var p1 = Server.player1.GetComponent<SpriteRenderer>();
        Assert.Equal(cs.colorList[1], p1.color);
        Assert.Equal(cs.colorList[2], Server.player2.GetComponent<SpriteRenderer>().color);
        Assert.Same(ic.faces[cs.acc1].sprites, Server.player1.GetChild(1).GetComponent<HatAnimation>().sprites);
        Assert.Same(ic.faces[cs.acc2].sprites, Server.player2.GetChild(1).GetComponent<HatAnimation>().sprites);
        Assert.Same(ic.blockSounds[1].clips, Server.player2.GetComponent<AnimatorHandler>().blockSounds);
        Assert.Same(ic.punchSounds[0].clips, Server.player1.GetComponent<AnimatorHandler>().punchSounds);
        // A press may land on the same colour, so retry up to 20 times.
        for (int i = 0; i < 20 && p1.color == cs.colorList[1]; i++)
            Do("press up");
        Assert.NotEqual(cs.colorList[1], p1.color);
        Assert.Contains(p1.color, cs.colorList);
    }

    [Fact]
    public void RandomSkillsAreTwoDifferentEachRound()
    {
        LocalRound();
        Assert.Equal(2, Perks.skillMode);
        var seen = new System.Collections.Generic.HashSet<string>();
        for (int round = 0; round < 6; round++)
        {
            Assert.Equal(2, Perks.player1Perks.Distinct().Count());
            Assert.Equal(2, Perks.player2Perks.Distinct().Count());
            seen.Add(string.Join(",", Perks.player1Perks.Concat(Perks.player2Perks)));
            // At 1 health a single punch ends the round; two 3 s waits cover the round's end and
            // the next countdown.
            Server.p2Stats.health = 1;
            Do("press y", "wait 3", "wait 3");
        }
        // Across six rounds, at least two different draws must appear.
        Assert.True(seen.Count > 1);
    }

    [Fact]
    public void EachSkillActsInTheFight()
    {
        LocalRound();
        NoSkills();
        Perks.player1Perks.AddRange(new[] { 0, 3 });
        Perks.player2Perks.AddRange(new[] { 1, 4 });
        for (int i = 0; i < 8; i++)
        {
            Server.p2Stats.health = 50;
            Do("press y");
            // Hits fall between 10·2/3 − 0.5 ≈ 6.17 and 12·2/3 = 8.
            Assert.InRange(50 - Health(2), 10 * 2 / 3f - 0.5f, 12 * 2 / 3f);
            Do("wait 0.3");
        }
        Server.p1Stats.health = Server.p2Stats.health = 50;
        Do("wait 1");
        // Over 1 s, player 1 gains about 2 health and player 2 about 1.
        Assert.InRange(Health(1), 51.9f, 52.1f);
        Assert.InRange(Health(2), 50.9f, 51.1f);
        Do("hold m 1");
        // Blocking for 1 s with these skills costs player 2 about 10 stamina.
        Assert.InRange(Stamina(2), 89, 91);

        Perks.player1Perks.Clear();
        Perks.player2Perks.Add(2);
        // Criticals come at random, so retry up to 60 times; one deals 35 to 36.
        for (int i = 0; i < 60 && Text(2) != "critical"; i++)
        {
            Server.p1Stats.health = 100;
            Do("press n", "wait 0.3");
        }
        Assert.Equal("critical", Text(2));
        Assert.InRange(Health(1), 100 - 36, 100 - 35);

        Perks.player1Perks.Add(2);
        Perks.player2Perks.Clear();
        for (int i = 0; i < 60 && Text(1) != "critical"; i++)
        {
            Server.p2Stats.health = 100;
            Do("press y", "wait 0.3");
        }
        Assert.Equal("critical", Text(1));
        Assert.InRange(Health(2), 100 - 36, 100 - 35);
    }

    [Fact]
    public void RAndF5RestartTheRound_EscGoesToTheMenu()
    {
        LocalRound();
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        Do("press r");
        // A new controller object means the scene was reloaded, and the countdown restarts.
        Assert.NotSame(controller, GameObject.FindGameObjectWithTag("GameController"));
        Assert.Equal("main", Application.loadedLevelName);
        Assert.True(Server.startTimer > 2);
        controller = GameObject.FindGameObjectWithTag("GameController");
        Do("press f5");
        Assert.NotSame(controller, GameObject.FindGameObjectWithTag("GameController"));
        Do("press esc");
        Assert.Equal("menu", Application.loadedLevelName);
    }
}
