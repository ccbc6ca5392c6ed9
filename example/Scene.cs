// The host's part: builds in code the scene that the game's scripts look up (no scene files; art
// and sounds are blank placeholders), and clicks and presses the UI as a player does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    public static GameManager Load()
    {
        // Reset comes first so a second Load starts from empty objects, routines, physics, saved
        // prefs, time and input instead of adding to the last scene.
        Engine.Reset();

        // Prefabs are never found or updated, only copied, so the scripts' Instantiate calls are
        // the only way these objects enter play.
        GameObject sound = Prefab("Sound", typeof(AudioSource));
        GameObject text = Prefab("TextPopup", typeof(TextMesh), typeof(MeshRenderer));
        GameObject ball = Prefab("Ball", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
        ball.tag = "Player";
        // A kinematic body is not pulled by gravity, so copies of the ball stay where they are put
        // until the scripts change this.
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<CircleCollider2D>().radius = 0.3f;

        // The particle is a small trigger circle of radius 0.1 that carries the same sound prefab
        // as the coin.
        GameObject particle = Prefab("CoinParticle", typeof(CoinParticleScript), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D));
        particle.GetComponent<CoinParticleScript>().sound = sound;
        Circle(particle, 0.1f, true);

        GameObject coin = Prefab("Coin", typeof(CircleCollider2D), typeof(CoinScript), typeof(SpriteRenderer));
        coin.tag = "Coin";
        Circle(coin, 0.25f, true);
        coin.GetComponent<CoinScript>().sound = sound;
        coin.GetComponent<CoinScript>().text = text;

        // The store entry is a template. Program.PrintScreen and Item.OnRoundEnd look up its
        // children TextDesc, ButtonBuyCoins, ButtonBuyGems and TextLevel by name, so renaming any
        // of them breaks those lookups.
        GameObject storeEntry = Prefab("StoreEntry", typeof(RectTransform));
        Make("TextDesc", storeEntry, typeof(RectTransform), typeof(Text));
        Make("Image", storeEntry, typeof(RectTransform), typeof(Image));
        MakeButton("ButtonBuyCoins", storeEntry);
        MakeButton("ButtonBuyGems", storeEntry);
        MakeButton("ButtonUse", storeEntry);
        Make("TextLevel", storeEntry, typeof(RectTransform), typeof(Text));

        // GameManager, AdManager and SaveAndLoad share one object because SaveAndLoad.Awake and
        // Save reach the other two through GetComponent.
        GameObject managerObject = Make("GameManager", null, typeof(GameManager), typeof(AdManager), typeof(SaveAndLoad));
        GameManager gm = managerObject.GetComponent<GameManager>();
        // playerGO is the ball prefab, not the ball that is put in play further down.
        gm.playerGO = ball;
        gm.playerSpawn = Make("PlayerSpawn", null);
        gm.playerSpawn.transform.position = new Vector3(0f, 6f, 0f);
        gm.sound = sound;
        gm.coin = coin;
        gm.dot = Peg("Dot", false, particle, sound, text);
        // Both coin pegs are built the same way; the second one then gets its own money and
        // hitsNeeded values.
        gm.dotCoins = Peg("DotCoins", true, particle, sound, text);
        gm.dotCoins2 = Peg("DotCoins2", true, particle, sound, text);
        gm.dotCoins2.GetComponent<CoinDotScript>().money = 300;
        gm.dotCoins2.GetComponent<CoinDotScript>().hitsNeeded = 3;
        // storeContentTemplate and moneyAddAnim are private serialized fields, so they go through
        // Set rather than plain assignment.
        Set(gm, "storeContentTemplate", storeEntry);
        // A one-second clip is 50 frames at the fixed 0.02 s frame time.
        Set(gm, "moneyAddAnim", new AnimationClip { length = 1f });
        gm.offsetY = -2f;
        gm.readyLayers = 3;
        gm.xPos1 = 1.2f;
        gm.xPos21 = 0f;
        gm.xPos22 = 2.2f;
        gm.startHeight = 0f;
        // Tilt is upgradeable, so Item.Buy raises its level, up to maxLevel 3. The other two only
        // become owned, and OnRoundEnd offers them again after each round.
        gm.items = new List<Item>
        {
            new Item { name = "DoubleCoins", desc = "Double coins for a round", image = Blank(32, 32), costCoins = 500, costGems = 2 },
            new Item { name = "Magnet", desc = "A coin magnet for a round", image = Blank(32, 32), costCoins = 300, costGems = 1 },
            new Item { name = "Tilt", desc = "Steer the ball by tilting", image = Blank(32, 32), costCoins = 200, costGems = 1, upgradeable = true, maxLevel = 3, upgradeFactor = 4f },
        };
        // Classic starts owned, and SaveAndLoad.Awake keeps that default when no save exists, so
        // one skin is always usable at first. Skin.Use checks the name OwnSkin, so that name must
        // stay exactly as written.
        gm.skins = new List<Skin>
        {
            new Skin { name = "Classic", desc = "The classic ball", sprite = Blank(32, 32), owned = true, sounds = Sounds() },
            new Skin { name = "Gold", desc = "A golden ball", sprite = Blank(32, 32), costCoins = 1000, costGems = 5, sounds = Sounds() },
            new Skin { name = "OwnSkin", desc = "Your own photo", sprite = Blank(32, 32), costCoins = 2000, costGems = 10, sounds = Sounds() },
        };
        gm.mask = Blank(50, 50).texture;

        // Each block is a solid circle of radius 100 centred at x = ±103, so its inner edge sits
        // at x = ±3 and the two form walls 6 units apart. The block graphics sit a little outside,
        // at ±3.2.
        gm.RightBlockCol = Circle(Make("RightBlockCol", null, typeof(CircleCollider2D)), 100f, false);
        gm.RightBlockCol.transform.position = new Vector3(103f, 6f, 0f);
        gm.LeftBlockCol = Circle(Make("LeftBlockCol", null, typeof(CircleCollider2D)), 100f, false);
        gm.LeftBlockCol.transform.position = new Vector3(-103f, 6f, 0f);
        gm.RightBlockGraphics = Make("RightBlockGraphics", null, typeof(SpriteRenderer));
        gm.RightBlockGraphics.transform.position = new Vector3(3.2f, 0f, 0f);
        gm.LeftBlockGraphics = Make("LeftBlockGraphics", null, typeof(SpriteRenderer));
        gm.LeftBlockGraphics.transform.position = new Vector3(-3.2f, 0f, 0f);

        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraScript));
        // Camera.main finds the camera by this tag, so the tag is what lets the scripts reach it.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 2f, -10f);
        // CamCol rides on the camera as a kinematic trigger of radius 8, so it moves with the
        // camera rather than by physics.
        GameObject camCol = Circle(Make("CamCol", camera, typeof(CamCol), typeof(Rigidbody2D), typeof(CircleCollider2D)), 8f, true);
        camCol.GetComponent<Rigidbody2D>().isKinematic = true;
        Make("Magnet", null, typeof(FollowPlayer), typeof(CoinMagnetScript), typeof(Rigidbody2D)).GetComponent<Rigidbody2D>().isKinematic = true;
        Make("Circles", null);
        Make("Coins", null);
        // A copy of the ball prefab at the spawn point, (0, 6), is the ball in play at the start.
        // Program finds it through the Player tag.
        Object.Instantiate(ball, gm.playerSpawn.transform.position, Quaternion.identity);

        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        Make("TextMoney", canvas, typeof(RectTransform), typeof(Text));
        Make("TextMoneyAdd", canvas, typeof(RectTransform), typeof(Text), typeof(Animator));
        Make("TextGems", canvas, typeof(RectTransform), typeof(Text));
        GameObject bottom = Make("BottomHolder", canvas, typeof(RectTransform));
        // x = 540 is half of the stub screen width of 1080.
        bottom.transform.position = new Vector3(540f, 150f, 0f);
        GameObject store = Make("PanelStore", canvas, typeof(RectTransform));
        // Each of the three lists gets its own Scroll View, Viewport and Content chain, under a
        // name that includes the list.
        foreach (string list in new[] { "Powerups", "Upgrades", "Skins" })
        {
            Make("Content", Make("Viewport", Make("Scroll View (" + list + ")", store, typeof(RectTransform)), typeof(RectTransform)), typeof(RectTransform));
        }
        // The store panel is not made through Panel, so it starts active; this button only shows
        // it again.
        MakeButton("ButtonStore", bottom).onClick.AddListener(() => store.SetActive(true));
        // Panel creates its object inactive, so all these panels stay hidden until a button or a
        // script shows them.
        gm.PanelBuyWith = Panel("PanelBuyWith", canvas);
        gm.gemsPanel = Panel("PanelGems", canvas);
        gm.adText = Make("TextAd", gm.gemsPanel, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        gm.watchAdButton = MakeButton("ButtonWatchAd", gm.gemsPanel);
        gm.watchAdButton.onClick.AddListener(managerObject.GetComponent<AdManager>().ShowRewardedAd);
        gm.buttonGems = MakeButton("ButtonGems", canvas);
        // WaitForTime watches this button's interactable flag to tell when the time request has
        // failed.
        gm.buttonGems.onClick.AddListener(() => gm.gemsPanel.SetActive(true));
        managerObject.GetComponent<AdManager>().PanelGemReceived = Panel("PanelGemReceived", canvas);
        gm.panelTakePicture = Panel("PanelTakePicture", canvas);
        gm.panelCamera = Make("PanelCamera", gm.panelTakePicture, typeof(RectTransform), typeof(Image));
        gm.panelCamera.GetComponent<Image>().material = new Material();
        gm.soundSlider = Make("SliderSound", canvas, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        // This 1 is only the start value: SaveAndLoad.Awake, which runs in the first frame after
        // Load, sets the slider to the saved volume.
        gm.soundSlider.value = 1f;
        gm.soundSlider.onValueChanged.AddListener(gm.ChangeVolume);
        GameObject deletePanel = Panel("PanelDelete", canvas);
        Button delete = MakeButton("ButtonDelete", deletePanel);
        delete.gameObject.AddComponent<ButtonCountDown>().baseObject = deletePanel;
        // Clicking the delete button calls the Stop method of the ButtonCountDown on the same
        // button, which points at the delete panel.
        delete.onClick.AddListener(delete.GetComponent<ButtonCountDown>().Stop);
        return gm;
    }

    // Runs frames until the server time is in, or its request failed and the gems button is locked.
    public static void WaitForTime(GameManager gm)
    {
        // Up to 1000 frames, each followed by 10 ms of real sleep so the time request has
        // wall-clock time to complete. That is about 10 s of waiting, or 20 s of game time. time
        // == 0 means no answer has arrived yet.
        for (int i = 0; i < 1000 && GameManager.time == 0 && gm.buttonGems.interactable; i++)
        {
            Engine.RunFrames(1);
            Thread.Sleep(10);
        }
    }

    // A player's click: a locked button does nothing.
    public static void Click(Button button)
    {
        // As in Unity, a button that is not interactable ignores the click, so tests see the same
        // locks a player would.
        if (button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    // A player's press on an object with an EventTrigger.
    public static void Press(GameObject target)
    {
        // The triggers are copied first so a callback can change the list safely. Only PointerDown
        // entries fire, each with a fresh, empty BaseEventData.
        foreach (EventTrigger.Entry entry in target.GetComponent<EventTrigger>().triggers.ToArray())
        {
            if (entry.eventID == EventTriggerType.PointerDown)
            {
                entry.callback.Invoke(new BaseEventData());
            }
        }
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A null parent leaves the object at the root. false keeps the local position, so
        // positions set afterwards are relative to the parent.
        go.transform.SetParent(parent?.transform, false);
        return go;
    }

    static GameObject Prefab(string name, params Type[] components) => Engine.MakePrefab(Make(name, null, components));

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Make(name, parent, typeof(RectTransform));
        panel.SetActive(false);
        return panel;
    }

    static Button MakeButton(string name, GameObject parent)
    {
        // Every button gets an EventTrigger so Press can use it, and a child named Text that
        // GetComponentInChildren<Text> finds for its label.
        GameObject button = Make(name, parent, typeof(RectTransform), typeof(Button), typeof(EventTrigger));
        Make("Text", button, typeof(RectTransform), typeof(Text));
        return button.GetComponent<Button>();
    }

    static GameObject Circle(GameObject go, float radius, bool trigger)
    {
        go.GetComponent<CircleCollider2D>().radius = radius;
        go.GetComponent<CircleCollider2D>().isTrigger = trigger;
        return go;
    }

    // A peg, hidden until CamCol shows it; coin pegs carry CoinDotScript.
    static GameObject Peg(string name, bool coins, GameObject particle, GameObject sound, GameObject text)
    {
        // Pegs are solid circles of radius 0.25, the same size as coins. All of them share the Dot
        // tag, whether or not they carry coins.
        GameObject peg = Circle(Prefab(name, typeof(CircleCollider2D), typeof(SpriteRenderer)), 0.25f, false);
        peg.tag = "Dot";
        peg.GetComponent<SpriteRenderer>().enabled = false;
        if (coins)
        {
            CoinDotScript coinDot = peg.AddComponent<CoinDotScript>();
            // coinParticle is private, so it is set through reflection like the GameManager
            // fields.
            Set(coinDot, "coinParticle", particle);
            coinDot.sound = sound;
            coinDot.text = text;
        }
        return peg;
    }

    // What the engine's inspector sets on a private [SerializeField] field.
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a misspelled or public field, and SetValue then throws a
        // NullReferenceException, so a wrong name fails at load time.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Sprite Blank(int width, int height)
    {
        var texture = new Texture2D(width, height);
        var pixels = new Color[width * height];
        // The sprite is solid white, so the SpriteRenderer color alone decides how it looks. The
        // pivot (0.5, 0.5) is its centre.
        Array.Fill(pixels, Color.white);
        texture.SetPixels(pixels);
        return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    static SkinSounds Sounds()
    {
        // The silent clips last samples divided by frequency: 22050/44100 = 0.5 s, 13230/44100 =
        // 0.3 s and 17640/44100 = 0.4 s.
        return new SkinSounds
        {
            startSound = AudioClip.Create("start", 22050, 1, 44100, false),
            coinSound = AudioClip.Create("coin", 13230, 1, 44100, false),
            coinDotHit = AudioClip.Create("dotHit", 17640, 1, 44100, false),
            coinPitchMin = 0.9f,
            coinPitchMax = 1.1f,
            coinDotPitchStart = 0.5f,
            coinDotPitchEnd = 1.2f,
        };
    }
}
