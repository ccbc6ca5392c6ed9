using System;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as a fresh process would, on the example's scene.
static class Play
{
    static readonly int timeServerPort = TimeServer.Start(0);

    // keepSave: a restart that finds the last save; server: false leaves the time request to fail.
    public static GameManager Load(bool keepSave = false, bool server = true)
    {
        if (!keepSave)
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid()));
        }
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + (server ? timeServerPort : 1));
        GameManager.money = 0;
        GameManager.gems = 0;
        GameManager.moneyAdd = 0;
        GameManager.time = 0;
        GameManager.exactTime = 0;
        GameManager gm = Scene.Load();
        Engine.RunFrames(1);
        return gm;
    }

    public static GameObject Ball => GameObject.FindGameObjectWithTag("Player");

    public static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();

    public static GameObject Child(GameObject entry, string name) => entry.transform.FindChild(name).gameObject;

    public static string Label(GameObject entry, string button) => Child(entry, button).GetComponentInChildren<Text>().text;

    public static void Drop()
    {
        Input.buttonsDown.Add("Jump");
        Engine.RunFrames(1);
    }

    // Puts the dropped ball below the end line and runs frames until a new ball hangs at the top.
    public static void EndRound()
    {
        GameObject ball = Ball;
        ball.transform.position = new Vector3(0f, GameManager.endPoint - 1f, 0f);
        for (int i = 0; i < 1000 && (ball || !Ball); i++)
        {
            Engine.RunFrames(1);
        }
        Assert.True(!ball && Ball);
    }
}
