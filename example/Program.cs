// The start: loads the scene, waits for the server time, drops the ball, plays the round to its end
// and prints what the screen's texts show. The console log comes in between.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        GameManager gm = Scene.Load();
        Scene.WaitForTime(gm);
        PrintScreen(gm, "At the start");

        GameObject firstBall = GameObject.FindGameObjectWithTag("Player");
        Console.WriteLine("Jump: the ball drops.");
        // Input keeps this press for one frame only: RunFrame clears the pressed buttons at its
        // end, so only the scripts of the next frame see Jump.
        Input.buttonsDown.Add("Jump");
        string moneyAdd = Text("TextMoneyAdd");
        // Runs at most 6000 frames, which is 120 s of game time at 0.02 s each. It stops once the
        // first ball is gone and a ball tagged Player exists again, and it keeps going while no
        // Player is found between the two.
        for (int frame = 0; frame < 6000 && (firstBall || !GameObject.FindGameObjectWithTag("Player")); frame++)
        {
            Engine.RunFrames(1);
            // Only changes are printed, so each new value of the text appears once.
            if (Text("TextMoneyAdd") != moneyAdd)
            {
                moneyAdd = Text("TextMoneyAdd");
                Console.WriteLine("TextMoneyAdd: " + moneyAdd);
            }
        }
        Engine.RunFrames(10);
        Console.WriteLine(firstBall ? "The ball did not reach the bottom." : "The round has ended and a new ball hangs at the top.");
        PrintScreen(gm, "After the round");
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static void PrintScreen(GameManager gm, string title)
    {
        Console.WriteLine("== " + title + ": TextMoney " + Text("TextMoney") + ", TextGems " + Text("TextGems"));
        foreach (GameObject entry in gm.storeItems.ToArray().Concat(gm.storeSkins))
        {
            // Line breaks in the description become slashes so each entry prints on one console
            // line.
            Console.WriteLine("   " + entry.name + ": " + entry.transform.FindChild("TextDesc").GetComponent<Text>().text.Replace("\n", " / ")
                + " | " + entry.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text
                + " | " + entry.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text
                + " | " + entry.transform.FindChild("TextLevel").GetComponent<Text>().text);
        }
    }
}
