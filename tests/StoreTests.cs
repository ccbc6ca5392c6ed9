/*
 * Store tests that buy upgrades, power-ups and skins with coins or gems through BuyItem or the
 * item buttons, then check prices, levels, labels and their effect on play, from tilt steering to
 * a ball skin made from the camera photo.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Finds the named buy button under an item's parent.
    /// </summary>
    static Button Buy(Item item, string button) => Play.Child(item.parent, button).GetComponent<Button>();

    [Fact]
    public void ClickingBuyCoinsOnAnUpgradeTakesThePriceAndRaisesTheLevel()
    {
        GameManager gm = Play.Load();
        GameManager.money = 1000;
        gm.UpdateUI();
        Scene.Click(Buy(gm.items[2], "ButtonBuyCoins"));
        // Level 0 of item 2 costs 200 coins: 1000 becomes 800, and both the level text and the
        // money text update.
        Assert.Equal(800, GameManager.money);
        Assert.Equal("Lvl: 1/3", Play.Child(gm.items[2].parent, "TextLevel").GetComponent<Text>().text);
        Assert.Equal("$800", Play.Text("TextMoney").text);
    }

    [Fact]
    public void PurchaseRules()
    {
        GameManager gm = Play.Load();
        // Too little money: nothing changes, and the coins button is locked.
        GameManager.money = 100;
        gm.BuyItem(2, 0);
        Assert.Equal(100, GameManager.money);
        Assert.Equal(0, gm.items[2].level);
        Assert.False(Buy(gm.items[2], "ButtonBuyCoins").interactable);

        // With gems: gems are taken, not money.
        GameManager.gems = 3;
        // The second BuyItem argument picks the currency, and 1 spends one gem while leaving money
        // at 100.
        gm.BuyItem(2, 1);
        Assert.Equal(2, GameManager.gems);
        Assert.Equal(100, GameManager.money);
        Assert.Equal(1, gm.items[2].level);

        // A maxed upgrade is refused.
        GameManager.money = 1000;
        gm.items[2].level = 3;
        gm.BuyItem(2, 0);
        Assert.Equal(1000, GameManager.money);
        gm.UpdateUI();
        Assert.Equal("Max Level", Play.Label(gm.items[2].parent, "ButtonBuyCoins"));

        // A power-up is bought once a round and is for sale again after the round's end.
        gm.BuyItem(0, 0);
        gm.BuyItem(0, 0);
        Assert.Equal(500, GameManager.money);
        Assert.Equal("Bought", Play.Label(gm.items[0].parent, "ButtonBuyCoins"));
        Play.Drop();
        Play.EndRound();
        Assert.False(gm.items[0].owned);
        Assert.Equal("$500", Play.Label(gm.items[0].parent, "ButtonBuyCoins"));
    }

    [Fact]
    public void SkinIsBoughtByPressThenUsedByTheBall()
    {
        GameManager gm = Play.Load();
        GameManager.money = 1000;
        GameObject buy = Play.Child(gm.skins[1].parent, "ButtonBuyCoins");
        Scene.Press(buy);
        Assert.True(gm.skins[1].owned);
        Assert.Equal(0, GameManager.money);
        Assert.True(gm.skins[1].useButton.gameObject.activeSelf);
        // A second press on the same button, once the skin is owned, puts skin 1 into use on the
        // ball.
        Scene.Press(buy);
        Assert.Equal(1, gm.skinInUse);
        Assert.Equal(gm.skins[1].sprite, Play.Ball.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void TiltSteersOnlyWithTheUpgradeAndIsClamped()
    {
        GameManager gm = Play.Load();
        // Without the upgrade, a 0.9 tilt leaves gravity's x at 0; with it, 0.9 is clamped to 0.5
        // and scaled by upgradeFactor, while -0.2 passes unchanged and y stays -9.81.
        Input.acceleration = new Vector3(0.9f, 0f, 0f);
        Play.Drop();
        Assert.Equal(0f, Physics2D.gravity.x);
        GameManager.money = 1000;
        gm.BuyItem(2, 0);
        Engine.RunFrames(1);
        Assert.Equal(0.5f * gm.items[2].upgradeFactor, Physics2D.gravity.x, 4);
        Input.acceleration = new Vector3(-0.2f, 0f, 0f);
        Engine.RunFrames(1);
        Assert.Equal(-0.2f * gm.items[2].upgradeFactor, Physics2D.gravity.x, 4);
        Assert.Equal(-9.81f, Physics2D.gravity.y, 4);
    }

    [Fact]
    public void OwnPhotoBecomesAMasked50By50SkinOnTheBall()
    {
        GameManager gm = Play.Load();
        Skin own = gm.skins[2];
        GameManager.gems = 10;
        // The first gem press buys the photo skin for all ten gems, and only the second press
        // opens the picture panel.
        Scene.Press(Play.Child(own.parent, "ButtonBuyGems"));
        Assert.True(own.owned);
        Assert.Equal(0, GameManager.gems);
        Assert.False(gm.panelTakePicture.activeSelf);
        Scene.Press(Play.Child(own.parent, "ButtonBuyGems"));
        Assert.True(gm.panelTakePicture.activeSelf);
        gm.SwitchCamera();
        gm.StopCamera();
        gm.AdjustZoom(2f);
        // A white 50 by 50 mask with pixel 0 cleared must make the photo's pixel (0, 0) clear.
        gm.mask = new Texture2D(50, 50);
        Color[] mask = new Color[2500];
        System.Array.Fill(mask, Color.white);
        mask[0] = Color.clear;
        gm.mask.SetPixels(mask);
        gm.UsePhoto();

        Texture2D photo = own.spriteInGame.texture;
        Assert.Equal(50, photo.width);
        Assert.Equal(50, photo.height);
        Assert.Equal(Color.clear, photo.GetPixel(0, 0));
        // The camera's 1280 x 720 gradient, cut to its centred square, cropped by the zoom to
        // columns 460..819 and rows 180..539, then scaled: pixel 25 lies 25 * 359 / 49 into it.
        Color middle = photo.GetPixel(25, 25);
        Assert.Equal((460f + 25f * 359f / 49f) / 1279f, middle.r, 5);
        Assert.Equal((180f + 25f * 359f / 49f) / 719f, middle.g, 5);
        // Blue stays 0.8 across the camera gradient, and the ball shows the new sprite.
        Assert.Equal(0.8f, middle.b, 3);
        Assert.Equal(own.spriteInGame, Play.Ball.GetComponent<SpriteRenderer>().sprite);
    }
}
