/*
 * Plays the scenes from Program.RegisterScenes through Player clicks and frames, starting each
 * test from a fresh StartGame deal. Console output goes to log, so round outcomes such as Player
 * Win are compared as text. Rows are found by height: y=1 is the player's hand, 8 the opponent's,
 * and 3 and 6 hold the cards in play. Parallel runs are off because every test shares Player and
 * the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes as the start builds them on the stand-in's loop, beginning with StartGame dealt.</summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Reset clears what the last test left; RunWhileBusy lets the deal finish so both hands start
    /// full.
    /// </summary>
    public GameTests()
    {
        Player.Reset();
        Console.SetOut(log);
        Program.RegisterScenes();
        SceneManager.LoadScene("StartGame");
        Player.RunWhileBusy();
    }

    static CardGame Game => Player.Scene.Select(g => g.GetComponent<CardGame>()).First(c => c != null);

    /// <summary>
    /// Objects without a SpriteRenderer, such as the camera, are skipped.
    /// </summary>
    static GameObject[] Row(float y) => Player.Scene
        .Where(g => g.GetComponent<SpriteRenderer>() != null && g.transform.position.y == y)
        .OrderBy(g => g.transform.position.x).ToArray();

    static float[] Slots(float y) => Row(y).Select(g => g.transform.position.x).ToArray();

    static string Sprite(GameObject card) => card.GetComponent<SpriteRenderer>().sprite.name;

    // The game keeps a card's type in its name: this names the player's card at x=1 and the whole opponent hand.
    static void Deal(string good, string bad)
    {
        Row(1)[0].name = good;
        foreach (var card in Row(8)) card.name = bad;
    }

    [Fact]
    public void DealsFiveCardsASideWithASoundEach()
    {
        Assert.Equal(new float[] { 1, 3, 5, 7, 9 }, Slots(1));
        Assert.All(Row(1), card => Assert.Matches("^GoodCard[0-5]$", card.name));
        Assert.All(Row(1), card => Assert.Equal(card.name, Sprite(card)));
        Assert.Equal(new float[] { 1, 3, 5, 7, 9 }, Slots(8));
        Assert.All(Row(8), card => Assert.Matches("^BadCard[0-5]$", card.name));
        Assert.All(Row(8), card => Assert.Equal("CardBack", Sprite(card)));
        // One deal sound for each of the ten cards dealt.
        Assert.Equal(Enumerable.Repeat("deal", 10), Player.Sounds);
    }

    [Fact]
    public void PlayingACardBringsBothToTheMiddleAndResolvesTheBattle()
    {
        // Naming the whole opponent hand alike gives the same outcome whichever card the opponent
        // plays; here the opponent goes from 5 to 4.
        Deal("GoodCard1", "BadCard0");
        var mine = Row(1)[0];
        Player.Click(1, 1);
        Assert.Equal(mine, Assert.Single(Row(3)));
        var theirs = Assert.Single(Row(6));
        Assert.Equal((6f, 6f), (mine.transform.position.x, theirs.transform.position.x));
        Assert.Equal("BadCard0", Sprite(theirs));
        Assert.Equal("Player Win", log.ToString().Trim());
        Assert.Equal((5, 4), (Game.myLife, Game.opponentLife));
    }

    [Fact]
    public void TheNextRoundRefillsBothSlotsAndTakesClicksAgain()
    {
        var mine = Row(1)[0];
        Player.Click(1, 1);
        // Runs the round to its end: the middle is cleared and both hands refilled.
        Player.RunWhileBusy();
        Assert.Empty(Row(3));
        Assert.Empty(Row(6));
        Assert.Equal(new float[] { 1, 3, 5, 7, 9 }, Slots(1));
        Assert.DoesNotContain(mine, Row(1));
        Assert.Equal(new float[] { 1, 3, 5, 7, 9 }, Slots(8));
        Assert.All(Row(8), card => Assert.Equal("CardBack", Sprite(card)));
        // OpponentHand is private, so reflection reads it to compare with row 8.
        var hand = (GameObject[])typeof(CardGame).GetField("OpponentHand", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        Assert.True(hand.ToHashSet().SetEquals(Row(8)));
        Player.Click(3, 1);
        Assert.Single(Row(3));
    }

    [Fact]
    public void LivesShowOnScreenAndAHealStopsAtFive()
    {
        Deal("GoodCard5", "BadCard5");
        Player.Click(1, 1);
        Player.RunWhileBusy();
        var screen = Player.Screen();
        Assert.Contains("Bad Guy: 5", screen);
        Assert.Contains("You: 5", screen);
    }

    [Theory]
    [InlineData("GoodCard0", "BadCard2", "YouWin")]
    [InlineData("GoodCard0", "BadCard1", "GameOver")]
    public void TheLastLifeEndsTheGame(string good, string bad, string scene)
    {
        Game.myLife = Game.opponentLife = 1;
        Deal(good, bad);
        Player.Click(1, 1);
        // Checked straight after Click, with no RunWhileBusy, so the scene switch happens within
        // the click.
        Assert.Equal(scene, Player.SceneName);
    }

    [Theory]
    [InlineData("YouWin", "win")]
    [InlineData("GameOver", "loose")]
    public void TheEndScenePlaysItsSoundOnce(string scene, string sound)
    {
        // The deal sounds are cleared first; the extra Frame shows the end sound does not repeat.
        Player.Sounds.Clear();
        SceneManager.LoadScene(scene);
        Player.RunWhileBusy();
        Player.Frame();
        Assert.Equal(new[] { sound }, Player.Sounds);
    }

    [Fact]
    public void TheButtonsDealANewGameAndQuit()
    {
        // A lowered life first shows that ReloadLevel brings back a game at five lives each.
        Game.myLife = 1;
        SceneManager.LoadScene("GameOver");
        Player.RunWhileBusy();
        var buttons = Player.Scene.Select(g => g.GetComponent<ButtonScript>()).First(b => b != null);
        buttons.ReloadLevel();
        Player.RunWhileBusy();
        Assert.Equal("StartGame", Player.SceneName);
        Assert.Equal((5, 5), (Game.myLife, Game.opponentLife));
        Assert.Equal(5, Row(1).Length);
        buttons.ExitGame();
        Assert.True(Player.HasQuit);
    }

    /// <summary>
    /// Each row gives the cards, starting lives, logged outcome and final lives; for example,
    /// GoodCard3 against BadCard5 with the opponent at 3 heals the opponent to 4.
    /// </summary>
    [Theory]
    [InlineData("GoodCard0", "BadCard1", 5, 5, "Player Loose", 4, 5)]
    [InlineData("GoodCard2", "BadCard2", 5, 5, "Tie", 5, 5)]
    [InlineData("GoodCard0", "BadCard3", 5, 5, "Opponent Blocked", 5, 5)]
    [InlineData("GoodCard4", "BadCard0", 5, 5, "Player Blocked", 5, 5)]
    [InlineData("GoodCard3", "BadCard5", 5, 3, "Player Blocked and opponent healed", 5, 4)]
    [InlineData("GoodCard5", "BadCard4", 2, 5, "Opponent Blocked and Player Healed", 3, 5)]
    public void TheOutcomeTableSetsTheLives(string good, string bad, int myLife, int opponentLife, string outcome, int myAfter, int opponentAfter)
    {
        Game.myLife = myLife;
        Game.opponentLife = opponentLife;
        Deal(good, bad);
        Player.Click(1, 1);
        // The trimmed log must equal the outcome, so a round logs one line.
        Assert.Equal(outcome, log.ToString().Trim());
        Assert.Equal((myAfter, opponentAfter), (Game.myLife, Game.opponentLife));
    }

    [Fact]
    public void AClickOnTheEmptyTableOrDuringARoundPlaysNothing()
    {
        Player.Sounds.Clear();
        Player.Click(6, 4);
        Assert.Empty(Player.Sounds);
        Assert.False(Game.mouseActive);
        Player.Click(1, 1);
        // This click comes while the first round still runs and is ignored: only x=1 leaves the
        // hand and one outcome is logged.
        Player.Click(3, 1);
        Assert.Equal(new float[] { 3, 5, 7, 9 }, Slots(1));
        Assert.Single(log.ToString().Trim().Split('\n'));
    }
}
