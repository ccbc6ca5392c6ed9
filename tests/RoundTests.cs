/*
 * Play-through tests of a round: each test loads a scene with Play.Load, drives it frame by frame
 * with Engine.RunFrames and simulated input, and then reads positions, texts and static
 * GameManager values. Together they follow one round from pegs and store being built, through the
 * swing, the drop and the camera's descent, to the coin payout and a new round, plus coins, coin
 * pegs, particles, the magnet, peg culling and the delete panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests
{
    [Fact]
    public void StartBuildsPegRowsAndStoreAndShowsMoney()
    {
        GameManager gm = Play.Load();
        Transform circles = GameObject.Find("Circles").transform;
        // Pegs on one row share a y position, so the set of distinct y values counts rows, and the
        // scene is expected to hold readyLayers + 3 of them.
        var rows = new HashSet<float>();
        for (int i = 0; i < circles.childCount; i++)
        {
            rows.Add(circles.GetChild(i).position.y);
        }
        Assert.Equal(gm.readyLayers + 3, rows.Count);
        Assert.Equal(3, gm.storeItems.Count);
        Assert.Equal(3, gm.storeSkins.Count);
        Assert.Equal("$500", Play.Label(gm.items[0].parent, "ButtonBuyCoins"));
        Assert.Equal("Lvl: 0/3", Play.Child(gm.items[2].parent, "TextLevel").GetComponent<Text>().text);
        Assert.Equal("$0", Play.Text("TextMoney").text);
        Assert.Equal("0", Play.Text("TextGems").text);
    }

    [Fact]
    public void BallSwingsAndDropsOnClickAboveTheBottomOrJump()
    {
        GameManager gm = Play.Load();
        GameObject ball = Play.Ball;
        // Both bounds start at 0, so after 400 frames they hold the furthest left and right the
        // swinging ball reached, and each must land within 0.05 past maxMove.
        float min = 0f, max = 0f;
        for (int i = 0; i < 400; i++)
        {
            Engine.RunFrames(1);
            min = Math.Min(min, ball.transform.position.x);
            max = Math.Max(max, ball.transform.position.x);
        }
        Assert.InRange(max, gm.maxMove, gm.maxMove + 0.05f);
        Assert.InRange(min, -gm.maxMove - 0.05f, -gm.maxMove);

        // A click low on the screen must not drop the ball, and neither may Play.Drop while
        // SetDoNotStart(true) is set, so the body stays kinematic.
        Input.mousePosition = new Vector3(540f, 200f, 0f);
        Input.mouseButtonsDown.Add(0);
        Engine.RunFrames(1);
        gm.SetDoNotStart(true);
        Play.Drop();
        Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);

        // A click higher up with the block lifted releases the ball, plays the skin's start sound
        // and locks every button under BottomHolder, which then moves below y 150 within 30
        // frames.
        gm.SetDoNotStart(false);
        Input.mousePosition = new Vector3(540f, 1000f, 0f);
        Input.mouseButtonsDown.Add(0);
        Engine.RunFrames(1);
        Assert.False(ball.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(gm.skins[0].sounds.startSound, GameObject.Find("Sound(Clone)").GetComponent<AudioSource>().clip);
        GameObject bottom = GameObject.Find("BottomHolder");
        Assert.All(bottom.GetComponentsInChildren<Button>(), b => Assert.False(b.interactable));
        Engine.RunFrames(30);
        Assert.True(bottom.transform.position.y < 150f);
    }

    [Fact]
    public void CameraFollowsDownAndEndsTheRoundOnceAtTheEndLine()
    {
        GameManager gm = Play.Load();
        Transform camera = Camera.main.transform;
        Play.Drop();
        Engine.RunFrames(50);
        Assert.True(camera.position.y < 2f);
        Assert.Equal(Play.Ball.transform.position.y, gm.RightBlockCol.transform.position.y, 3);
        Assert.Equal(camera.position.y, gm.LeftBlockGraphics.transform.position.y, 3);

        // With the ball 30 below the end line, the camera must stop between endPoint - 4 and
        // endPoint instead of following it down.
        Play.Ball.transform.position = new Vector3(0f, GameManager.endPoint - 30f, 0f);
        Engine.RunFrames(140);
        Assert.True(camera.position.y >= GameManager.endPoint - 4f);
        Assert.True(camera.position.y < GameManager.endPoint);
        // A further end-of-round call must still leave a single Player-tagged object.
        Play.EndRound();
        Engine.RunFrames(100);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact]
    public void RoundEndPaysTheRoundsCoinsAndStartsANewRound()
    {
        GameManager gm = Play.Load();
        Play.Drop();
        gm.items[0].owned = true;
        GameManager.AddCoins(250);
        GameObject oldPeg = GameObject.FindGameObjectWithTag("Dot");
        var shown = new List<int>();
        GameObject ball = Play.Ball;
        ball.transform.position = new Vector3(0f, GameManager.endPoint - 1f, 0f);
        // Unity objects compare false once destroyed, so the loop runs while the old ball lives or
        // no new ball exists yet, recording the money text each frame.
        while (ball || !Play.Ball)
        {
            Engine.RunFrames(1);
            shown.Add(int.Parse(Play.Text("TextMoney").text.Substring(1)));
        }
        // At round end moneyAdd is emptied into money, and the shown value counts up: it passes
        // some value between 0 and 250, never falls, and ends at 250.
        Assert.Equal(250, GameManager.money);
        Assert.Equal(0, GameManager.moneyAdd);
        Assert.Equal(250, shown.Last());
        Assert.Contains(shown, m => m > 0 && m < 250);
        Assert.Equal(shown.OrderBy(m => m), shown);
        // The power-up is cleared at round end, and one frame later the new ball is kinematic
        // within the swing range and the old pegs are replaced.
        Assert.False(gm.items[0].owned);
        Engine.RunFrames(1);
        Assert.True(Play.Ball.GetComponent<Rigidbody2D>().isKinematic);
        Assert.InRange(Play.Ball.transform.position.x, -gm.maxMove - 0.05f, gm.maxMove + 0.05f);
        Assert.False(oldPeg);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Dot"));
    }

    [Fact]
    public void CoinPaysOnceWithSoundAndText()
    {
        GameManager gm = Play.Load();
        // A second collider on the ball touches the coin in the same physics step.
        var part = new GameObject("BallPart", typeof(CircleCollider2D));
        part.tag = "Player";
        part.transform.SetParent(Play.Ball.transform, false);
        // The coin is spawned on the ball, so both colliders touch it at once, and a moneyAdd of
        // 100 rather than 200 shows it paid a single time.
        GameObject coin = Object.Instantiate(gm.coin, Play.Ball.transform.position, Quaternion.identity);
        Engine.RunFrames(5);
        Assert.Equal(100, GameManager.moneyAdd);
        Assert.False(coin);
        Assert.Equal("+$100", Play.Text("TextMoneyAdd").text);
        Assert.Equal("+$100", GameObject.Find("TextPopup(Clone)").GetComponent<TextMesh>().text);
        Assert.Equal(gm.skins[0].sounds.coinSound, GameObject.Find("Sound(Clone)").GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void CoinTargetPaysOnlyOnTheHitsNeededHit()
    {
        GameManager gm = Play.Load();
        GameObject peg = Object.Instantiate(gm.dotCoins, new Vector3(0f, -20f, 0f), Quaternion.identity);
        var target = peg.GetComponent<CoinDotScript>();
        GameObject ball = Play.Ball;
        var paid = new List<int>();
        // Each pass moves the ball onto the peg for one frame and then 5 units above it, so every
        // pass is a separate touch.
        for (int hit = 1; hit <= 4; hit++)
        {
            ball.transform.position = peg.transform.position;
            Engine.RunFrames(1);
            paid.Add(GameManager.moneyAdd);
            if (hit == 1)
            {
                Assert.NotEqual(target.startColor, peg.GetComponent<SpriteRenderer>().color);
            }
            ball.transform.position = peg.transform.position + new Vector3(0f, 5f, 0f);
            Engine.RunFrames(1);
        }
        // moneyAdd is a running total, so 0, 150, 150, 150 means only the second hit paid 150 and
        // the third and fourth added nothing.
        Assert.Equal(new[] { 0, 150, 150, 150 }, paid);
        Assert.Equal("+$150", GameObject.Find("TextPopup(Clone)").GetComponent<TextMesh>().text);
        Assert.NotNull(GameObject.Find("CoinParticle(Clone)"));
    }

    [Fact]
    public void CoinParticleIsPushedPlaysAndFadesAway()
    {
        GameManager gm = Play.Load();
        var prefab = (GameObject)typeof(CoinDotScript).GetField("coinParticle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm.dotCoins.GetComponent<CoinDotScript>());
        GameObject particle = Object.Instantiate(prefab, new Vector3(0f, -20f, 0f), Quaternion.identity);
        Engine.RunFrames(1);
        // One frame after spawning, the particle has a small nonzero sideways speed, has played
        // the coin sound and is partly faded, and it is gone within 100 more frames.
        Assert.InRange(Math.Abs(particle.GetComponent<Rigidbody2D>().velocity.x), 1e-6f, 0.02f);
        Assert.Equal(gm.skins[0].sounds.coinSound, GameObject.Find("Sound(Clone)").GetComponent<AudioSource>().clip);
        Assert.InRange(particle.GetComponent<SpriteRenderer>().color.a, 0.05f, 0.99f);
        Engine.RunFrames(100);
        Assert.False(particle);
    }

    [Fact]
    public void MagnetFollowsTheBallAndPullsOtherBodies()
    {
        Play.Load();
        GameObject magnet = GameObject.Find("Magnet");
        Assert.Equal(Play.Ball.transform, magnet.transform.parent);
        Play.Drop();
        // Gravity is zeroed after the drop so that velocity changes come from the magnet: the body
        // 0.6 to the right must move left while the ball's own velocity stays the same.
        Physics2D.gravity = Vector2.zero;
        Vector2 ballVelocity = Play.Ball.GetComponent<Rigidbody2D>().velocity;
        var body = new GameObject("Body", typeof(Rigidbody2D), typeof(CircleCollider2D));
        body.transform.position = Play.Ball.transform.position + new Vector3(0.6f, 0f, 0f);
        Engine.RunFrames(3);
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.x < 0f);
        Assert.Equal(ballVelocity, Play.Ball.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void PegSpritesShowOnlyInTheCameraArea()
    {
        Play.Load();
        Engine.RunFrames(1);
        GameObject[] pegs = GameObject.FindGameObjectsWithTag("Dot");
        Vector3 area = GameObject.Find("CamCol").transform.position;
        // A peg's sprite must be enabled exactly when it lies within 8.25 units of CamCol measured
        // in the x-y plane, and at least one starts hidden.
        Assert.All(pegs, p => Assert.Equal(((Vector2)(p.transform.position - area)).sqrMagnitude < 8.25f * 8.25f, p.GetComponent<SpriteRenderer>().enabled));
        Assert.Contains(pegs, p => !p.GetComponent<SpriteRenderer>().enabled);
        Camera.main.transform.position = new Vector3(0f, 40f, -10f);
        Engine.RunFrames(1);
        Assert.All(pegs, p => Assert.False(p.GetComponent<SpriteRenderer>().enabled));
    }

    [Fact]
    public void DeleteButtonCountsDownEachTimeItsPanelOpens()
    {
        Play.Load();
        GameObject panel = GameObject.Find("Canvas").transform.FindChild("PanelDelete").gameObject;
        Button delete = panel.GetComponentInChildren<Button>();
        // The panel is opened twice to check that the countdown restarts each time it opens.
        for (int time = 0; time < 2; time++)
        {
            panel.SetActive(true);
            var texts = new List<string>();
            for (int i = 0; i < 200; i++)
            {
                Engine.RunFrames(1);
                Scene.Click(delete);
                if (texts.Count == 0 || texts.Last() != delete.GetComponentInChildren<Text>().text)
                {
                    texts.Add(delete.GetComponentInChildren<Text>().text);
                }
            }
            // The first recorded label is skipped; the next three must count down from 3 to 1, and
            // the last must read Delete with the panel closed.
            Assert.Equal(new[] { "Delete (3)", "Delete (2)", "Delete (1)" }, texts.Skip(1).Take(3));
            Assert.Equal("Delete", texts.Last());
            Assert.False(panel.activeInHierarchy);
        }
    }
}
