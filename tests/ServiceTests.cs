/*
 * Tests of services around play: the server time and the gems button that locks without it,
 * rewarded ads that pay a gem at most once an hour, the sound volume, and the saved game, which
 * must come back when the scene is loaded again with keepSave.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void ServerTimeIsReadOrTheGemsButtonIsLocked()
    {
        GameManager gm = Play.Load();
        Scene.WaitForTime(gm);
        // The server time must fall within the five seconds before now, and with server: false it
        // stays 0.
        Assert.InRange(GameManager.time, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        Assert.True(gm.buttonGems.interactable);

        gm = Play.Load(server: false);
        Scene.WaitForTime(gm);
        Assert.Equal(0, GameManager.time);
        Assert.False(gm.buttonGems.interactable);
    }

    [Fact]
    public void RewardedAdGivesAGemOnceAnHour()
    {
        GameManager gm = Play.Load();
        Scene.WaitForTime(gm);
        AdManager am = gm.GetComponent<AdManager>();
        // A last ad 3700 seconds back is over an hour ago, so the ad pays one gem, shows the
        // panel, stamps lastAdTime and saves gems; an immediate second ad pays nothing.
        am.lastAdTime = GameManager.exactTime - 3700;
        am.ShowRewardedAd();
        Assert.Equal(1, GameManager.gems);
        Assert.True(am.PanelGemReceived.activeInHierarchy);
        Assert.Equal(GameManager.exactTime, am.lastAdTime);
        Assert.Contains("\"gems\":\"1\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
        am.ShowRewardedAd();
        Assert.Equal(1, GameManager.gems);

        Scene.Click(gm.buttonGems);
        // The expected text matches a wait of 3600 + 125.5 seconds, which is 1 hour, 2 minutes and
        // 5 seconds with the fraction dropped.
        am.lastAdTime = GameManager.time + (double)Time.time + 125.5;
        Engine.RunFrames(1);
        Assert.Equal("1 Gem\nWait until next ad: 1.02.05", gm.adText.text);
        Assert.False(gm.watchAdButton.interactable);
    }

    [Fact]
    public void VolumeIsSetAndComesBackAfterARestart()
    {
        GameManager gm = Play.Load();
        gm.soundSlider.onValueChanged.Invoke(0.3f);
        Assert.Equal(0.3f, AudioListener.volume);
        gm = Play.Load(keepSave: true);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.3f, gm.soundSlider.value);
    }

    [Fact]
    public void GameComesBackAfterARestart()
    {
        GameManager gm = Play.Load();
        Play.Drop();
        GameManager.AddCoins(400);
        Play.EndRound();
        // The 400 coins paid at round end, less 200 for item 2's first level, leave the 200
        // checked after reload; the five gems buy skin 1, and its coins button then puts it in
        // use.
        gm.BuyItem(2, 0);
        GameManager.gems = 5;
        Scene.Press(Play.Child(gm.skins[1].parent, "ButtonBuyGems"));
        Scene.Press(Play.Child(gm.skins[1].parent, "ButtonBuyCoins"));
        gm.GetComponent<AdManager>().lastAdTime = 1797000000.5;
        SaveAndLoad.instance.Save();

        gm = Play.Load(keepSave: true);
        Assert.Equal(200, GameManager.money);
        Assert.Equal("$200", Play.Text("TextMoney").text);
        Assert.Equal(0, GameManager.gems);
        Assert.Equal(1, gm.items[2].level);
        Assert.Equal("Lvl: 1/3", Play.Child(gm.items[2].parent, "TextLevel").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(gm.skins[1].owned);
        Assert.Equal(1, gm.skinInUse);
        Assert.Equal(gm.skins[1].sprite, Play.Ball.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(1797000000.5, gm.GetComponent<AdManager>().lastAdTime);
    }
}
