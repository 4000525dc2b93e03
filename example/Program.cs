/*
 * Builds the StartGame, YouWin and GameOver scenes in code and plays StartGame from console input.
 * RegisterScenes stores one builder per scene name in Player.Scenes, and Main then loads scenes by
 * name. After each load or click, the loop runs until idle and the screen is printed. The words
 * again and exit act only in end scenes, which carry a ButtonScript.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does Unity's part for the scripts in src/: builds the three scenes with what the inspector would set,
/// then plays StartGame from typed clicks on the stand-in's player loop.
/// </summary>
public static class Program
{
    public static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene("StartGame");
        Settle();
        string line;
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Only the end scenes add a ButtonScript, so during StartGame this is null and again
            // or exit fall through to the help text.
            var buttons = Player.Scene.Select(g => g.GetComponent<ButtonScript>()).FirstOrDefault(b => b != null);
            if (words.Length == 2 && float.TryParse(words[0], out var x) && float.TryParse(words[1], out var y))
            {
                Player.Click(x, y);
                // The screen prints once right after the click and again from Settle once the
                // round has finished.
                Console.WriteLine(Player.Screen());
                Settle();
            }
            else if (line.Trim() == "again" && buttons != null)
            {
                buttons.ReloadLevel();
                Settle();
            }
            else if (line.Trim() == "exit" && buttons != null)
            {
                // No Settle follows; the while condition sees HasQuit and leaves the loop.
                buttons.ExitGame();
            }
            else
            {
                Console.WriteLine("Type \"x y\" to click there (your cards sit at y=1, x=1,3,5,7,9); at the end, \"again\" or \"exit\".");
            }
        }
    }

    public static void RegisterScenes()
    {
        Player.Scenes["StartGame"] = () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            var deal = new AudioClip { name = "deal" };
            var table = new GameObject("Game");
            table.AddComponent<AudioSource>().clip = deal;
            var game = table.AddComponent<CardGame>();
            game.CardSound = deal;
            game.CardBack = Card("CardBack");
            // Indexes 0 to 5 match the GoodCard and BadCard name suffixes; only the good cards get
            // a BoxCollider and the Card tag.
            for (int i = 0; i < 6; i++)
            {
                game.GoodCards[i] = Card("GoodCard" + i);
                game.GoodCards[i].AddComponent<BoxCollider>();
                game.GoodCards[i].tag = "Card";
                game.BadCards[i] = Card("BadCard" + i);
            }
        };
        Player.Scenes["YouWin"] = () => EndScene<Win>().WinSound = new AudioClip { name = "win" };
        Player.Scenes["GameOver"] = () => EndScene<Loose>().loosing = new AudioClip { name = "loose" };
    }

    static GameObject Card(string name)
    {
        var card = Player.Prefab(name);
        // The sprite shares the card's name, so a card shown face up displays its own name.
        card.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return card;
    }

    /// <summary>
    /// Holds the ButtonScript that Main looks for, and returns T so the caller can set its sound.
    /// </summary>
    static T EndScene<T>() where T : MonoBehaviour, new()
    {
        var end = new GameObject("End");
        end.AddComponent<AudioSource>();
        end.AddComponent<ButtonScript>();
        return end.AddComponent<T>();
    }

    // Runs the loop until the scene has started and the round's coroutines are done, then prints the screen.
    static void Settle()
    {
        Player.RunWhileBusy();
        Console.WriteLine(Player.Screen());
    }
}
