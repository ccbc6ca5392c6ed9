/*
 * Runs a drop game round by round. The spawned player slides sideways until a tap or Jump releases
 * it under physics, and it falls through freshly generated rows of dots and coins. End then banks
 * the round's coins, saves and respawns the player, and Update picks up the new player. The same
 * component builds the store lists from one template. It routes purchases through a shared
 * pending-purchase state into BuyItemConfirmed and keeps balances and buttons in sync through
 * UpdateUI. It also counts down the ad cooldown from fetched network time and turns a webcam photo
 * into the last skin's sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that ran it; UpdateSkin reads the player through it.
    /// </summary>
    public static GameManager gm;
    /// <summary>
    /// Reset to setEndPoint by Start and GenerateDots, then lowered by 2 for every dot layer after
    /// the first; with setEndPoint -10 and three layers it ends at -14.
    /// </summary>
    public static float endPoint = -10;

    /// <summary>
    /// The live player found by its "Player" tag in Update; playerGO is the prefab End spawns at
    /// playerSpawn with a random x offset within plus or minus maxMove.
    /// </summary>
    public GameObject player;
    public GameObject playerGO;
    public GameObject playerSpawn;

    /// <summary>
    /// False while the player is kinematic and sliding, true after release; Update switches between
    /// sliding and tilt steering on it.
    /// </summary>
    private bool dropped;
    /// <summary>
    /// While true, a tap or Jump does not release the player; set through SetDoNotStart.
    /// </summary>
    public bool doNotStart;

    public float speed = 1;
    public float maxMove = 2.5f;
    /// <summary>
    /// Either 1 or -1; it multiplies speed for the slide and flips at plus or minus maxMove.
    /// </summary>
    private float Dir = 1;
    public float setEndPoint = -10f;
    public float endWait = 3f;
    /// <summary>
    /// Fraction of screen height below which a click does not release the player; at 0.15 on a
    /// 1000-pixel-high screen, clicks at y 150 or lower are ignored.
    /// </summary>
    public float bottomDoNotStart = 0.15f;
    public float moneyAddTime = 1f;

    /// <summary>
    /// Banked coin total; moneyAdd collects the coins of the current round through AddCoins until
    /// End adds it here.
    /// </summary>
    public static int money;
    public static int moneyAdd;
    /// <summary>
    /// State of the animated count-up in Update: moneyFloat is the shown value, moneyStart the
    /// total before banking, moneyToAdd the banked amount, moneyLeftToAdd what is still to count.
    /// </summary>
    private float moneyFloat;
    private int moneyStart;
    private float moneyToAdd;
    private float moneyLeftToAdd;
    /// <summary>
    /// Static so the static AddCoins can write to it; these are only found in Start, so AddCoins
    /// needs Start to have run.
    /// </summary>
    private static Text textMoney;
    private static Text textMoneyAdd;
    private static Animator textMoneyAddAnim;
    [SerializeField]
    private AnimationClip moneyAddAnim;
    public static int gems;
    private static Text textGems;

    /// <summary>
    /// Extra dot layers on top of readyLayers + 3.
    /// </summary>
    public static int additionalDepth = 0;

    public GameObject sound;

    public PhysicsMaterial2D physicsMatBounncines;

    [Header("Coin Spawn")]
    public GameObject coin;
    /// <summary>
    /// Running y of the coin row being built in GenerateCoins.
    /// </summary>
    private float height;
    /// <summary>
    /// x of the single coin on even rows; odd rows use plus and minus width2.
    /// </summary>
    public float width1;
    public float startHeight = -1f;
    public float heightStep = -2f;
    public float width2 = 1.4f;
    /// <summary>
    /// Overwritten by GenerateDots and GenerateNewLayerOfDots with readyLayers + additionalDepth +
    /// 2, so the inspector value only lasts until Start calls GenerateDots.
    /// </summary>
    public int layers = 10;
    public float randomXMin = -0.1f;
    public float randomXMax = 0.1f;
    public float randomYMin = -0.1f;
    public float randomYMax = 0.1f;

    [Header("Dots")]
    public GameObject dot;
    public GameObject dotCoins;
    public GameObject dotCoins2;
    /// <summary>
    /// One-in-N chances, tried in order for each dot slot: with 6 and 3, dotCoins2 comes up 1/6 of
    /// the time, dotCoins 5/18 and a plain dot 10/18.
    /// </summary>
    public int dotCoinsPropability = 3;
    public int dotCoins2Propability = 6;
    /// <summary>
    /// Vertical spacing between dot layers.
    /// </summary>
    public float offsetY = 2f;
    /// <summary>
    /// Two-dot layers use plus and minus xPos1; three-dot layers use -xPos22, xPos21 and xPos22,
    /// and layer 1 puts its single dot at xPos21.
    /// </summary>
    public float xPos1 = 2f;
    public float xPos21 = 0f;
    public float xPos22 = 5f;
    /// <summary>
    /// Adds to the number of dot layers and shifts which layers get two or three dots.
    /// </summary>
    public int readyLayers = 0;
    public int dotsPerLayer1 = 2;
    public int dotsPerLayer2 = 3;

    [SerializeField]
    private GameObject storeContentTemplate;

    [Header("Powerupit ja upgradet")]
    public List<Item> items = new List<Item>();
    /// <summary>
    /// The pending purchase: itemBuyingID or skinBuyingID holds the index, and itemOrSkin is 0 for
    /// an item and 1 for a skin. BuyItem and UseSkin set them just before calling BuyItemConfirmed.
    /// </summary>
    private int itemBuyingID;
    [Header("Skinit")]
    public List<Skin> skins = new List<Skin>();
    public int skinInUse = 0;
    private int skinBuyingID;
    private int itemOrSkin;

    [Header("Muut")]
    public GameObject PanelBuyWith;
    /// <summary>
    /// Filled in list order by StartPanelStore and StartStoreSkins; UpdateUI pairs storeItems[i]
    /// with items[i] and storeSkins[i] with skins[i] by index.
    /// </summary>
    public List<GameObject> storeItems = new List<GameObject>();
    public List<GameObject> storeSkins = new List<GameObject>();
    /// <summary>
    /// The collider blocks follow the player's height, while the graphics follow the camera's.
    /// </summary>
    public GameObject RightBlockCol;
    public GameObject LeftBlockCol;
    public GameObject RightBlockGraphics;
    public GameObject LeftBlockGraphics;
    public Transform circleHolder;
    public Transform CoinHolder;
    private RectTransform bottomHolder;
    /// <summary>
    /// Drives the slide of the bottom bar in Update; set on release and cleared when a new player
    /// appears.
    /// </summary>
    public bool uIHidden;
    /// <summary>
    /// The bar sits at uIShowY minus uITimer squared, so a growing uITimer speeds the slide up and
    /// a shrinking one slows it down.
    /// </summary>
    private float uIHiddenY;
    private float uIShowY;
    private float uITimer;

    /// <summary>
    /// Seconds reported by the time server; exactTime is that plus Time.time, so it keeps advancing
    /// between fetches.
    /// </summary>
    public static long time;
    public static double exactTime;
    public GameObject gemsPanel;
    public Button buttonGems;
    public Text adText;
    public Button watchAdButton;
    AdManager am;

    /// <summary>
    /// deviceUsing indexes WebCamTexture.devices for SwitchCamera.
    /// </summary>
    WebCamTexture webCamTexture;
    int deviceUsing = 0;
    public GameObject panelTakePicture;
    public GameObject panelCamera;
    /// <summary>
    /// The square frame kept by StopCamera, which UsePhoto crops and turns into a sprite.
    /// </summary>
    Texture2D image;
    /// <summary>
    /// Pixels where the mask's alpha is 0 replace the photo's pixels; UsePhoto walks the photo's
    /// pixel array by index, so the mask needs at least as many pixels.
    /// </summary>
    public Texture2D mask;
    /// <summary>
    /// Update clears the pressed flag once it has been held for more than a second; SkinButtonUp
    /// clears it at once.
    /// </summary>
    private bool ownSkinButtonPressed = false;
    private float ownSkinButtonDownTime = 0;

    void Awake()
    {
        Screen.fullScreen = false;
        gm = this;
        // Until the coroutine finishes, time stays 0 and exactTime is just Time.time.
        StartCoroutine("GetTime");
    }

    // Use this for initialization
    void Start()
    {
        endPoint = setEndPoint;
        dropped = false;
        // The holders must be found before GenerateDots, which parents the new dots to
        // circleHolder.
        circleHolder = GameObject.Find("Circles").transform;
        CoinHolder = GameObject.Find("Coins").transform;
        // Besides building dots, this sets layers, which GenerateCoins later uses as its row
        // count.
        GenerateDots();
        // Update reads the ad cooldown from this every frame while the gems panel is shown.
        am = GetComponent<AdManager>();
        // Skin entries are built while "PanelStore" is still active; StartPanelStore hides it.
        StartStoreSkins();
        StartPanelStore();

        // The texts must be found before UpdateUI and before any AddCoins call.
        textMoney = GameObject.Find("TextMoney").GetComponent<Text>();
        textMoneyAdd = GameObject.Find("TextMoneyAdd").GetComponent<Text>();
        textMoneyAdd.text = string.Empty;
        textMoneyAddAnim = textMoneyAdd.GetComponent<Animator>();
        textGems = GameObject.Find("TextGems").GetComponent<Text>();
        UpdateUI();
        // Starts the count-up display from the current total.
        moneyFloat = money;

        bottomHolder = GameObject.Find("BottomHolder").GetComponent<RectTransform>();

        uIShowY = bottomHolder.transform.position.y;
        // Integer division: a 1920-pixel-high screen gives -384.
        uIHiddenY = Screen.height / -5;
    }

    // Update is called once per frame
    void Update()
    {
        // Rotates the preview against the camera's reported rotation and turns it a further 180
        // degrees when the feed is vertically mirrored.
        if (webCamTexture && webCamTexture.isPlaying)
        {
            panelCamera.transform.rotation = Quaternion.AngleAxis(-webCamTexture.videoRotationAngle, Vector3.forward);
            if (webCamTexture.videoVerticallyMirrored)
            {
                panelCamera.transform.rotation *= Quaternion.Euler(0, 0, 180);
            }
        }

        if (player)
        {
            RightBlockCol.transform.position = new Vector3(RightBlockCol.transform.position.x, player.transform.position.y, RightBlockCol.transform.position.z);
            LeftBlockCol.transform.position = new Vector3(LeftBlockCol.transform.position.x, player.transform.position.y, LeftBlockCol.transform.position.z);
        }

        RightBlockGraphics.transform.position = new Vector3(RightBlockGraphics.transform.position.x, Camera.main.transform.position.y, RightBlockGraphics.transform.position.z);
        LeftBlockGraphics.transform.position = new Vector3(LeftBlockGraphics.transform.position.x, Camera.main.transform.position.y, LeftBlockGraphics.transform.position.z);

        // Hiding: uITimer grows at uIMoveTime per second until the bar is below uIHiddenY. With
        // uIMoveTime 10, after 0.2 s the timer is 2 and the bar sits 4 units below uIShowY.
        if (uIHidden)
        {
            if (bottomHolder.transform.position.y > uIHiddenY)
            {
                uITimer += Time.deltaTime * uIMoveTime;
            }
            bottomHolder.transform.position = new Vector3(bottomHolder.transform.position.x,-(uITimer * uITimer) + uIShowY, bottomHolder.transform.position.z);
        }
        else
        {
            // Showing: the timer runs back down, and once it reaches 0 the bar snaps home and its
            // buttons are enabled again.
            if(uITimer > 0)
            {
                uITimer -= Time.deltaTime * uIMoveTime;
            }
            else
            {
                bottomHolder.transform.position = new Vector3(bottomHolder.transform.position.x, uIShowY, bottomHolder.transform.position.z);
                uITimer = 0;
                Button[] buttons = bottomHolder.GetComponentsInChildren<Button>();
                foreach(var b in buttons)
                {
                    b.interactable = true;
                }
            }
            bottomHolder.transform.position = new Vector3(bottomHolder.transform.position.x, -(uITimer * uITimer) + uIShowY, bottomHolder.transform.position.z);
        }

        // A player tagged object appears after End spawns one. It is made kinematic so it hangs
        // until release, gets the skin in use, and the coins and dots are rebuilt. The "OwnSkin"
        // skin uses spriteInGame instead of sprite.
        if (!player && GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
            player.GetComponent<Rigidbody2D>().isKinematic = true;

            if (skins[skinInUse].name != "OwnSkin")
            {
                UpdateSkin(skins[skinInUse].sprite);
            }
            else
            {
                UpdateSkin(skins[skinInUse].spriteInGame);
            }
            dropped = false;
            uIHidden = false;
            GenerateCoins();
            GenerateDots();
        }
        else
        {
            if (!dropped)
            {
                // Slides at speed in direction Dir and turns around on reaching plus or minus
                // maxMove.
                player.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * Dir, 0);

                if (Dir == 1)
                {
                    if (player.transform.position.x >= maxMove)
                    {
                        Dir = -1;
                    }
                }
                else
                {
                    if (player.transform.position.x <= -maxMove)
                    {
                        Dir = 1;
                    }
                }
                // A click counts only above the bottomDoNotStart fraction of the screen, so taps
                // on the bottom bar do not release the player; Jump always counts.
                if ((Input.GetMouseButtonDown(0) &&  Input.mousePosition.y / Screen.height > bottomDoNotStart) || Input.GetButtonDown("Jump"))
                {
                    if (!doNotStart)
                    {
                        dropped = true;
                        player.GetComponent<Rigidbody2D>().isKinematic = false;

                        uIHidden = true;

                        // A temporary object plays the skin's start sound and is destroyed after
                        // the clip's length.
                        GameObject tempSoundObj = Instantiate(sound, transform.position, Quaternion.identity);
                        tempSoundObj.GetComponent<AudioSource>().clip = skins[skinInUse].sounds.startSound;
                        tempSoundObj.GetComponent<AudioSource>().Play();
                        Destroy(tempSoundObj, skins[skinInUse].sounds.startSound.length);

                        // The bar's buttons stay disabled until the bar has slid back and the show
                        // branch enables them.
                        Button[] buttons = bottomHolder.GetComponentsInChildren<Button>();
                        foreach(var b in buttons)
                        {
                            b.interactable = false;
                        }
                    }
                }
            }
            else
            {
                // Tilt is clamped to plus or minus 0.5 and scaled by item 2's upgradeFactor times
                // its level; tilt 0.8, factor 2 and level 3 give a sideways gravity of 3. Vertical
                // gravity is kept.
                float useAngle = Input.acceleration.x;
                if (useAngle > 0.5f)
                    useAngle = 0.5f;
                if (useAngle < -0.5f)
                    useAngle = -0.5f;
                Physics2D.gravity = new Vector2(useAngle * items[2].upgradeFactor * items[2].level, Physics2D.gravity.y);
            }
        }

        exactTime = (double)time + Time.time;
        if(gemsPanel.activeInHierarchy)
        {
            // Formats the ad cooldown as hours.minutes.seconds. With 3725 seconds left, Hours is
            // 1, Minutes is 62 - 60 = 2 and Seconds is 3725 - 120 - 3600 = 5, giving "1.02.05".
            // Under an hour, minutes are not padded, so 125 gives "2.05".
            if(am.lastAdTime + am.waitTimeBetweenAdsInSeconds > exactTime)
            {
                int secsLeft = Mathf.FloorToInt((float)(am.lastAdTime + am.waitTimeBetweenAdsInSeconds - exactTime));

                int Hours = Mathf.FloorToInt(secsLeft / 60 / 60f);
                int hourSubtraction = Hours * 60;
                int Minutes = Mathf.FloorToInt(secsLeft / 60f) - hourSubtraction;
                int minuteSubtraction = Minutes * 60;
                int Seconds = secsLeft - (minuteSubtraction) - (hourSubtraction * 60);

                if(Hours > 0)
                {
                    adText.text = "1 Gem\nWait until next ad: " + Hours + ".";
                    if (Minutes < 10)
                    {
                        adText.text += "0" + Minutes;
                    }
                    else
                    {
                        adText.text += Minutes;
                    }
                }
                else
                {
                    adText.text = "1 Gem\nWait until next ad: " + Minutes;
                }
                if (Seconds < 10)
                {
                    adText.text += ".0" + Seconds;
                }
                else
                {
                    adText.text += "." + Seconds;
                }
                watchAdButton.interactable = false;
            }
            else
            {
                adText.text = "1 Gem\nWatch an ad";
                watchAdButton.interactable = true;
            }
        }

        // Count-up of banked coins: each frame adds moneyToAdd times deltaTime over moneyAddTime,
        // so 100 over 1 s at 60 fps adds about 1.67 per frame. The last step snaps the text to the
        // real total.
        if (moneyLeftToAdd > 0)
        {
            float moneyChange = (moneyToAdd * Time.deltaTime) / moneyAddTime;
            if ((moneyLeftToAdd - moneyChange) <= 0)
            {
                moneyFloat = moneyStart + moneyToAdd;
                moneyToAdd = 0;
                moneyLeftToAdd = 0;
                textMoney.text = "$" + money;
            }
            else
            {
                moneyFloat += moneyChange;
                moneyLeftToAdd -= moneyChange;
                textMoney.text = "$" + Mathf.RoundToInt(moneyFloat);
            }
        }
        else if (moneyToAdd > 0)
        {
            moneyLeftToAdd = moneyToAdd;
        }

        if(ownSkinButtonPressed && ownSkinButtonDownTime > 1.0f)
        {
            ownSkinButtonPressed = false;
            ownSkinButtonDownTime = 0;
        }
        else if (ownSkinButtonPressed)
        {
            ownSkinButtonDownTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Rebuilds coins from scratch. Each of the layers rows, starting at startHeight and stepping
    /// by heightStep, has a 2 in 3 chance of getting coins. Even rows get one coin at width1; odd
    /// rows give each of plus and minus width2 its own 50% chance. Every coin is jittered within
    /// the random x and y ranges.
    /// </summary>
    public void GenerateCoins()
    {
        GameObject[] destroyCoins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject o in destroyCoins)
        {
            Destroy(o);
        }
        height = startHeight;
        for(int i = 0; i < layers; i++)
        {
            int useGen = UnityEngine.Random.Range(0, 3);
            if (i % 2 == 0)
            {
                if (useGen > 0)
                {
                    GameObject newC = Instantiate(coin, new Vector3(width1 + UnityEngine.Random.Range(randomXMin, randomXMax), height + UnityEngine.Random.Range(randomYMin, randomYMax), 0), coin.transform.rotation);
                    newC.transform.SetParent(CoinHolder);
                }
            }
            else if (useGen > 0)
            {
                int one = UnityEngine.Random.Range(0, 2);
                if (one == 0)
                {
                    GameObject newC = Instantiate(coin, new Vector3(width2 + UnityEngine.Random.Range(randomXMin, randomXMax), height + UnityEngine.Random.Range(randomYMin, randomYMax), 0), coin.transform.rotation);
                    newC.transform.SetParent(CoinHolder);
                }
                int two = UnityEngine.Random.Range(0, 2);
                if (two == 0)
                {
                    GameObject newC = Instantiate(coin, new Vector3(-width2 + UnityEngine.Random.Range(randomXMin, randomXMax), height + UnityEngine.Random.Range(randomYMin, randomYMax), 0), coin.transform.rotation);
                    newC.transform.SetParent(CoinHolder);
                }
            }
            height += heightStep;
        }
    }

    /// <summary>
    /// Rebuilds dots from scratch as readyLayers + additionalDepth + 3 layers, numbered from 1. It
    /// also sets the coin row count one lower; with readyLayers and additionalDepth at 0, that is 3
    /// dot layers and 2 coin rows.
    /// </summary>
    public void GenerateDots()
    {
        GameObject[] destroyDots = GameObject.FindGameObjectsWithTag("Dot");
        foreach(GameObject o in destroyDots)
        {
            Destroy(o);
        }

        endPoint = setEndPoint;
        layers = readyLayers + additionalDepth - 1 + 3;
        for (int i = 0; i < readyLayers + additionalDepth + 3; i++)
        {
            GenerateNewLayerOfDots(i + 1);
        }
    }

    /// <summary>
    /// Builds one layer at y = layer × offsetY + offsetY + 5, so with offsetY 2, layer 1 is at 9
    /// and layer 2 at 11. Layer 1 is a single plain dot and returns early without lowering
    /// endPoint. Later layers get three dots when readyLayers + layer is odd and two when it is
    /// even, and each slot picks its dot type on its own. Only plain dots are renamed "dot".
    /// </summary>
    public void GenerateNewLayerOfDots(int layer)
    {
        float posY = layer * offsetY + offsetY + 5f;
        if (layer == 1)
        {
            GameObject newDot = Instantiate(dot, new Vector3(xPos21, posY, 0), dot.transform.rotation);
            newDot.name = "dot";
            newDot.transform.SetParent(circleHolder);
            return;
        }
        else
        {
            if ((readyLayers + layer) % 2 != 0)
            {
                GameObject newDot1 = null;
                GameObject newDot21 = null;
                GameObject newDot22 = null;
                if (UnityEngine.Random.Range(0, dotCoins2Propability) == 0)
                {
                    newDot1 = Instantiate(dotCoins2, new Vector3(-xPos22, posY, 0), dotCoins2.transform.rotation);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, dotCoinsPropability) == 0)
                    {
                        newDot1 = Instantiate(dotCoins, new Vector3(-xPos22, posY, 0), dotCoins.transform.rotation);
                    }
                    else
                    {
                        newDot1 = Instantiate(dot, new Vector3(-xPos22, posY, 0), dot.transform.rotation);
                        newDot1.name = "dot";
                    }
                }
                if (UnityEngine.Random.Range(0, dotCoins2Propability) == 0)
                {
                    newDot21 = Instantiate(dotCoins2, new Vector3(xPos21, posY, 0), dotCoins2.transform.rotation);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, dotCoinsPropability) == 0)
                    {
                        newDot21 = Instantiate(dotCoins, new Vector3(xPos21, posY, 0), dotCoins.transform.rotation);
                    }
                    else
                    {
                        newDot21 = Instantiate(dot, new Vector3(xPos21, posY, 0), dot.transform.rotation);
                        newDot21.name = "dot";
                    }
                }
                if (UnityEngine.Random.Range(0, dotCoins2Propability) == 0)
                {
                    newDot22 = Instantiate(dotCoins2, new Vector3(xPos22, posY, 0), dotCoins2.transform.rotation);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, dotCoinsPropability) == 0)
                    {
                        newDot22 = Instantiate(dotCoins, new Vector3(xPos22, posY, 0), dotCoins.transform.rotation);
                    }
                    else
                    {
                        newDot22 = Instantiate(dot, new Vector3(xPos22, posY, 0), dot.transform.rotation);
                        newDot22.name = "dot";
                    }
                }
                newDot1.transform.SetParent(circleHolder);
                newDot21.transform.SetParent(circleHolder);
                newDot22.transform.SetParent(circleHolder);
            }
            else
            {
                GameObject newDot1 = null;
                GameObject newDot2 = null;
                if (UnityEngine.Random.Range(0, dotCoins2Propability) == 0)
                {
                    newDot1 = Instantiate(dotCoins2, new Vector3(xPos1, posY, 0), dotCoins2.transform.rotation);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, dotCoinsPropability) == 0)
                    {
                        newDot1 = Instantiate(dotCoins, new Vector3(xPos1, posY, 0), dotCoins.transform.rotation);
                    }
                    else
                    {
                        newDot1 = Instantiate(dot, new Vector3(xPos1, posY, 0), dot.transform.rotation);
                        newDot1.name = "dot";
                    }
                }
                if (UnityEngine.Random.Range(0, dotCoins2Propability) == 0)
                {
                    newDot2 = Instantiate(dotCoins2, new Vector3(-xPos1, posY, 0), dotCoins2.transform.rotation);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, dotCoinsPropability) == 0)
                    {
                        newDot2 = Instantiate(dotCoins, new Vector3(-xPos1, posY, 0), dotCoins.transform.rotation);
                    }
                    else
                    {
                        newDot2 = Instantiate(dot, new Vector3(-xPos1, posY, 0), dot.transform.rotation);
                        newDot2.name = "dot";
                    }
                }
                newDot1.transform.SetParent(circleHolder);
                newDot2.transform.SetParent(circleHolder);
            }
        }
        // Same formula as GenerateDots; endPoint drops by 2 for each layer past the first.
        layers = readyLayers + additionalDepth - 1 + 3;
        endPoint -= 2;

    }

    /// <summary>
    /// Only adds to the round total and its "+$" label; the coins become money in End.
    /// </summary>
    public static void AddCoins(int coins)
    {
        moneyAdd += coins;
        textMoneyAdd.text = "+$" + moneyAdd;
    }

    /// <summary>
    /// Ends a round over about endWait seconds: 1 s, then the add animation's length, then the
    /// rest. With endWait 3 and a 0.5 s clip the waits are 1, 0.5 and 1.5. The total is banked and
    /// saved before moneyToAdd hands it to Update's count-up. Item ownership is reset for the next
    /// round.
    /// </summary>
    public IEnumerator End()
    {
        yield return new WaitForSeconds(1f);

        textMoneyAddAnim.SetTrigger("Add");
        moneyStart = money;
        moneyFloat = money;

        money += moneyAdd;
        foreach (var item in items)
        {
            item.owned = false;
            item.OnRoundEnd();
        }
        SaveAndLoad.instance.Save();
        moneyToAdd = moneyAdd;
        moneyAdd = 0;

        yield return new WaitForSeconds(moneyAddAnim.length);
        textMoneyAdd.text = string.Empty;

        yield return new WaitForSeconds(endWait - moneyAddAnim.length - 1f);
        Destroy(player);
        // Update notices this new tagged object and sets up the next round.
        Instantiate(playerGO, playerSpawn.transform.position + new Vector3(UnityEngine.Random.Range(-maxMove, maxMove), 0, 0), playerGO.transform.rotation);
        // Random.Range with ints returns 0 or 1, and 0 is mapped to -1.
        Dir = UnityEngine.Random.Range(0, 2);
        if (Dir == 0)
        {
            Dir = -1;
        }
    }

    public void SetDoNotStart(bool dns)
    {
        doNotStart = dns;
    }

    /// <summary>
    /// Stores the pending item and calls BuyItemConfirmed if either currency covers its price.
    /// Upgrades at maxLevel are refused, as is any item already owned this round. BuyItemConfirmed
    /// checks the chosen currency again, so a gems click with only enough coins does nothing.
    /// </summary>
    public void BuyItem(int id, int _coinsOrGems)
    {
        if(id >= items.Count)
        {
            Debug.LogError("Item ID out of range (" + id + ")");
            return;
        }
        itemBuyingID = id;
        itemOrSkin = 0;
        if (items[itemBuyingID].maxLevel > 0 && (items[itemBuyingID].level >= items[itemBuyingID].maxLevel))
        {
            Debug.LogError("Item maxLevel");
            return;
        }
        if (items[itemBuyingID].owned)
        {
            return;
        }
        if (money >= items[itemBuyingID].costCoins || gems >= items[itemBuyingID].costGems)
        {
            BuyItemConfirmed(_coinsOrGems);
        }
    }

    /// <summary>
    /// Charges the pending purchase, picked by coinsOrGems (0 coins, 1 gems) and itemOrSkin (0
    /// item, 1 skin), when the chosen currency covers it. Any other combination does nothing.
    /// </summary>
    public void BuyItemConfirmed(int coinsOrGems)//Buy with coins, Buy with gems
    {
        if (coinsOrGems == 0 && itemOrSkin == 0)
        {
            if (money >= items[itemBuyingID].costCoins)
            {
                money -= items[itemBuyingID].costCoins;
                UpdateUI();
                items[itemBuyingID].Buy();
                PanelBuyWith.SetActive(false);
                AnalyticsBuy(items[itemBuyingID].name);
            }
        }
        else
        {
            if (coinsOrGems == 1 && itemOrSkin == 0)
            {
                if (gems >= items[itemBuyingID].costGems)
                {
                    gems -= items[itemBuyingID].costGems;
                    UpdateUI();
                    items[itemBuyingID].Buy();
                    PanelBuyWith.SetActive(false);
                    AnalyticsBuy(items[itemBuyingID].name);
                }
            }
            else
            {
                if (coinsOrGems == 0 && itemOrSkin == 1)
                {
                    if (money >= skins[skinBuyingID].costCoins)
                    {
                        money -= skins[skinBuyingID].costCoins;
                        UpdateUI();
                        skins[skinBuyingID].Buy();
                        PanelBuyWith.SetActive(false);
                        AnalyticsBuy(skins[skinBuyingID].name);
                    }
                }
                else if (coinsOrGems == 1 && itemOrSkin == 1)
                {
                    if (gems >= skins[skinBuyingID].costGems)
                    {
                        gems -= skins[skinBuyingID].costGems;
                        UpdateUI();
                        skins[skinBuyingID].Buy();
                        PanelBuyWith.SetActive(false);
                        AnalyticsBuy(skins[skinBuyingID].name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports the balances after the price has been taken off.
    /// </summary>
    private void AnalyticsBuy(string itemOrSkinName)
    {
        string eventName = "buy";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("name", itemOrSkinName);
        eventParameters.Add("coins", money);
        eventParameters.Add("gems", gems);
        Analytics.CustomEvent(eventName, eventParameters);
    }

    /// <summary>
    /// Equips an owned skin; otherwise it tries to buy it with the requested currency. Both checks
    /// pass the same _coinsOrGems, so they only gate on being able to afford it in either currency.
    /// </summary>
    public void UseSkin(int id, int _coinsOrGems)
    {
        if (id >= skins.Count)
        {
            Debug.LogError("Skin ID out of range (" + id + ")");
            return;
        }
        if (skins[id].owned)
        {
            skins[id].Use(id);
        }
        else
        {
            skinBuyingID = id;
            itemOrSkin = 1;
            if (money >= skins[skinBuyingID].costCoins)
            {
                BuyItemConfirmed(_coinsOrGems);
                return;
            }
            if (gems >= skins[skinBuyingID].costGems)
            {
                BuyItemConfirmed(_coinsOrGems);
                return;
            }
        }
    }

    /// <summary>
    /// Refreshes balances and the store's labels and buttons. Buttons are disabled when
    /// unaffordable, and the labels read "Max Level" for maxed upgrades and "Bought" for owned
    /// one-off items. Upgrades also show "Lvl: 3/5", or just "Lvl: 3" when there is no maxLevel.
    /// Only unowned skins get their price buttons refreshed.
    /// </summary>
    public void UpdateUI()
    {
        textMoney.text = "$" + money;
        textGems.text = gems.ToString();
        for (int i = 0; i < storeItems.Count; i++)
        {
            if (i < items.Count)
            {
                storeItems[i].GetComponentInChildren<Text>().text = items[i].desc;
                items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "$" + items[i].costCoins;
                items[i].parent.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = items[i].costGems + " Gems";
                if (items[i].costCoins > money)
                {
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = false;
                }
                else
                {
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = true;
                }
                if (items[i].costGems > gems)
                {
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = false;
                }
                else
                {
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = true;
                }
                if (items[i].upgradeable && items[i].maxLevel > 0 && items[i].level >= items[i].maxLevel)
                {
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "Max Level";
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = false;
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = "Max Level";
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = false;
                }
                else if (!items[i].upgradeable && items[i].owned)
                {
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "Bought";
                    items[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = false;
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = "Bought";
                    items[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = false;
                }
                if (items[i].upgradeable)
                {
                    Text level = storeItems[i].transform.FindChild("TextLevel").GetComponent<Text>();
                    level.text = "Lvl: " + items[i].level;
                    if (items[i].maxLevel > 0)
                    {
                        level.text += "/" + items[i].maxLevel;
                    }

                }
            }
        }
        for (int i = 0; i < storeSkins.Count; i++)
        {
            if (i < skins.Count)
            {
                if (!skins[i].owned)
                {
                    storeSkins[i].GetComponentInChildren<Text>().text = skins[i].desc;
                    skins[i].parent.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "$" + skins[i].costCoins;
                    skins[i].parent.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = skins[i].costGems + " Gems";
                    if (skins[i].costCoins > money)
                    {
                        skins[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        skins[i].parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = true;
                    }
                    if (skins[i].costGems > gems)
                    {
                        skins[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        skins[i].parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = true;
                    }
                }
                else if(skins[i].name == "OwnSkin")
                {
                    skins[i].parent.transform.FindChild("TextDesc").GetComponent<Text>().text = skins[i].desc + "\nRetake picture buy holding 'Use'";
                }

            }
        }
    }

    /// <summary>
    /// Does nothing until a player exists.
    /// </summary>
    public void UpdateSkin(Sprite sprite)
    {
        if (gm.player)
        {
            player.GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    /// <summary>
    /// Expects the response to be whole seconds as an integer. If parsing fails, time stays 0 and
    /// the gems button is disabled.
    /// </summary>
    IEnumerator GetTime()
    {
        WWW www = new WWW("http://timeserver.example/time.php");
        yield return www;
        Debug.Log("Time on the server is now: " + www.text);
        var timeNum = 0;
        if (!Int32.TryParse(www.text, out timeNum) || www.text == null)
        {
            buttonGems.interactable = false;
        }
        else
        {
            time = timeNum;
            exactTime = timeNum;
        }
    }

    private void StartPanelStore()
    {
        // GameObject.Find only sees active objects, so the panel must still be active here; this
        // method hides it at the end.
        GameObject canvas = GameObject.Find("PanelStore");

        //Powerups
        GameObject scrollViewItems = canvas.transform.FindChild("Scroll View (Powerups)").gameObject;

        //Upgrades
        GameObject scrollViewUpgrades = canvas.transform.FindChild("Scroll View (Upgrades)").gameObject;

        //Skins
        GameObject scrollViewSkins = canvas.transform.FindChild("Scroll View (Skins)").gameObject;

        // The entry container sits two levels below each scroll view.
        GameObject holderItems = scrollViewItems.transform.GetChild(0).GetChild(0).gameObject;
        GameObject holderUpgrades = scrollViewUpgrades.transform.GetChild(0).GetChild(0).gameObject;

        int itemYPositionI = 0;
        int itemYPositionU = 0;
        // Destroy is deferred, so the children stay in place and the index loop reaches each of
        // them.
        for (int i = 0; i < holderItems.transform.childCount; i++)
        {
            Destroy(holderItems.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < holderUpgrades.transform.childCount; i++)
        {
            Destroy(holderUpgrades.transform.GetChild(i).gameObject);
        }

        int countItem = 0;
        int countUpgrade = 0;
        for(int i = 0; i < items.Count; i++)
        {
            if(!items[i].upgradeable)
            {
                countItem++;
            }
            else
            {
                countUpgrade++;
            }
        }

        // Each holder is sized to one screen-height fraction per entry; 1920 × 0.05 × 4 entries
        // gives 384.
        RectTransform holderItemsRect = holderItems.GetComponent<RectTransform>();
        holderItemsRect.sizeDelta = new Vector2(holderItemsRect.sizeDelta.x, Screen.height * itemPercentFromScreenHeight * countItem);
        RectTransform holderUpgradesRect = holderUpgrades.GetComponent<RectTransform>();
        holderUpgradesRect.sizeDelta = new Vector2(holderUpgradesRect.sizeDelta.x, Screen.height * itemPercentFromScreenHeight * countUpgrade);

        //Storen itemit
        for (int i = 0; i < items.Count; i++)
        {
            GameObject newStoreItem = Instantiate(storeContentTemplate);
            RectTransform newT = newStoreItem.GetComponent<RectTransform>();
            // A copy per iteration, so each button delegate keeps its own index instead of the
            // shared loop variable.
            int id = i;
            if (items[i].upgradeable)
            {
                newStoreItem.transform.SetParent(holderUpgrades.transform, true);
                // Each entry is anchored to the top 1/count band of its holder and pushed down by
                // the holder height over count times its position; the second of four upgrades in
                // a 384-high holder sits 96 lower.
                newT.anchorMin = new Vector2(0, (1 - (1f / countUpgrade)));
                newT.anchorMax = new Vector2(1, 1);
                newT.anchoredPosition = new Vector2(0, Screen.height / itemPercentFromScreenHeight * itemYPositionU);
                newT.offsetMin = new Vector2(newT.offsetMin.x, (holderUpgradesRect.sizeDelta.y / countUpgrade) * -itemYPositionU);
                newT.offsetMax = new Vector2(newT.offsetMax.x, newT.offsetMin.y);
                newStoreItem.name = "Item (" + items[i].name + ":" + i + ")";
                newStoreItem.transform.FindChild("TextDesc").GetComponent<Text>().text = items[i].desc;
                newStoreItem.transform.FindChild("Image").GetComponent<Image>().sprite = items[i].image;
                newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "$" + items[i].costCoins;
                // Template listeners are removed for upgrade entries before the buy handlers are
                // added.
                newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().onClick.RemoveAllListeners();
                newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().onClick.AddListener(delegate { BuyItem(id, 0); });
                newStoreItem.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = items[i].costGems + " Gems";
                newStoreItem.transform.FindChild("ButtonBuyGems").GetComponent<Button>().onClick.RemoveAllListeners();
                newStoreItem.transform.FindChild("ButtonBuyGems").GetComponent<Button>().onClick.AddListener(delegate { BuyItem(id, 1); });
                newStoreItem.transform.FindChild("ButtonUse").gameObject.SetActive(false);

                storeItems.Add(newStoreItem);
                // UpdateUI finds each item's buttons through parent, so this must be set before
                // the UI is refreshed.
                items[i].parent = newStoreItem;
                itemYPositionU++;
            }
            else
            {
                newStoreItem.transform.SetParent(holderItems.transform, true);
                newT.anchorMin = new Vector2(0, (1 - (1f / countItem)));
                newT.anchorMax = new Vector2(1, 1);
                newT.anchoredPosition = new Vector2(0, Screen.height / itemPercentFromScreenHeight * itemYPositionI);
                newT.offsetMin = new Vector2(newT.offsetMin.x, (holderItemsRect.sizeDelta.y / countItem) * -itemYPositionI);
                newT.offsetMax = new Vector2(newT.offsetMax.x, newT.offsetMin.y);
                newStoreItem.name = "Item (" + items[i].name + ":" + i + ")";
                newStoreItem.transform.FindChild("TextDesc").GetComponent<Text>().text = items[i].desc;
                newStoreItem.transform.FindChild("Image").GetComponent<Image>().sprite = items[i].image;
                newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "$" + items[i].costCoins;
                newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().onClick.AddListener(delegate { BuyItem(id, 0); });
                newStoreItem.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = items[i].costGems + " Gems";
                newStoreItem.transform.FindChild("ButtonBuyGems").GetComponent<Button>().onClick.AddListener(delegate { BuyItem(id, 1); });
                newStoreItem.transform.FindChild("ButtonUse").gameObject.SetActive(false);

                storeItems.Add(newStoreItem);
                items[i].parent = newStoreItem;
                itemYPositionI++;
            }
        }
        // Runs only after every item has its store entry.
        foreach (var item in items)
        {
            item.LoadAfterUI();
        }
        // Only the powerups list stays active, inside the now hidden panel.
        scrollViewUpgrades.SetActive(false);
        scrollViewSkins.SetActive(false);
        canvas.SetActive(false);
    }

    /// <summary>
    /// Builds one store entry per skin with the same layout as the items. The buttons react on
    /// pointer down through EventTrigger rather than onClick. Both the coins button and the Use
    /// button call UseSkin with coins, and the Use button starts hidden.
    /// </summary>
    public void StartStoreSkins()
    {
        GameObject canvas = GameObject.Find("PanelStore");

        GameObject scrollViewSkins = canvas.transform.FindChild("Scroll View (Skins)").gameObject;

        //Skins
        GameObject holderSkins = scrollViewSkins.transform.GetChild(0).GetChild(0).gameObject;

        for (int i = 0; i < holderSkins.transform.childCount; i++)
        {
            Destroy(holderSkins.transform.GetChild(i).gameObject);
        }

        // One screen-height fraction per skin; every skin gets an entry.
        RectTransform holderSkinsRect = holderSkins.GetComponent<RectTransform>();
        holderSkinsRect.sizeDelta = new Vector2(holderSkinsRect.sizeDelta.x, Screen.height * itemPercentFromScreenHeight * skins.Count);
        for (int i = 0; i < skins.Count; i++)
        {
            GameObject newStoreItem = GameObject.Instantiate(storeContentTemplate);
            RectTransform newT = newStoreItem.GetComponent<RectTransform>();
            int id = i;
            newStoreItem.transform.SetParent(holderSkins.transform, true);
            newT.anchorMin = new Vector2(0, (1 - (1f / skins.Count)));
            newT.anchorMax = new Vector2(1, 1);
            newT.anchoredPosition = new Vector2(0, 1);
            newT.offsetMin = new Vector2(newT.offsetMin.x, (holderSkinsRect.sizeDelta.y / skins.Count) * -i);
            newT.offsetMax = new Vector2(newT.offsetMax.x, newT.offsetMin.y);
            newStoreItem.name = "Skin (" + skins[i].name + ":" + i + ")";
            newStoreItem.transform.FindChild("TextDesc").GetComponent<Text>().text = skins[i].desc + "\n$" + skins[i].costCoins + " or " + skins[i].costGems + " Gems";
            newStoreItem.transform.FindChild("Image").GetComponent<Image>().sprite = skins[i].sprite;
            EventTrigger trigger = newStoreItem.transform.FindChild("ButtonBuyCoins").GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { UseSkin(id, 0); });
            trigger.triggers.Add(entry);
            EventTrigger trigger2 = newStoreItem.transform.FindChild("ButtonBuyGems").GetComponent<EventTrigger>();
            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerDown;
            entry2.callback.AddListener((data) => { UseSkin(id, 1); });
            trigger2.triggers.Add(entry2);
            EventTrigger trigger3 = newStoreItem.transform.FindChild("ButtonUse").GetComponent<EventTrigger>();
            EventTrigger.Entry entry3 = new EventTrigger.Entry();
            entry3.eventID = EventTriggerType.PointerDown;
            entry3.callback.AddListener((data) => { UseSkin(id, 0); });
            trigger3.triggers.Add(entry3);
            skins[i].useButton = newStoreItem.transform.FindChild("ButtonUse").GetComponent<Button>();
            // For the own-photo skin, the gems button buys it with gems, and opens the camera once
            // the skin is owned.
            if (skins[i].name == "OwnSkin")
            {
                trigger2.triggers.Clear();
                EventTrigger.Entry entry5 = new EventTrigger.Entry();
                entry5.eventID = EventTriggerType.PointerDown;
                entry5.callback.AddListener((data) => { SkinButtonDown(id); });
                trigger2.triggers.Add(entry5);
            }
            skins[i].useButton.gameObject.SetActive(false);

            storeSkins.Add(newStoreItem);
            skins[i].parent = newStoreItem;
        }
    }

    /// <summary>
    /// For the own-photo skin, a press opens the camera when the skin is owned and otherwise tries
    /// a gems purchase.
    /// </summary>
    void SkinButtonDown(int i)
    {
        if(skins[i].owned)
        {
            StartCamera();
        }
        else
        {
            UseSkin(i, 1);
        }
    }

    /// <summary>
    /// Clears the hold state that Update times.
    /// </summary>
    void SkinButtonUp()
    {
        ownSkinButtonDownTime = 0;
        ownSkinButtonPressed = false;
    }

    [Header("Store UI Scaling settings")]
    public float itemPercentFromScreenHeight = 0.05f;
    /// <summary>
    /// Rate at which uITimer changes, per second.
    /// </summary>
    public float uIMoveTime = 10;

    public void StartCamera()
    {
        RectTransform rect = panelCamera.GetComponent<RectTransform>();
        // Starts as a square of screen width; a landscape feed then widens it so the picture keeps
        // its aspect.
        rect.sizeDelta = new Vector2(Screen.width, Screen.width);
        panelTakePicture.SetActive(true);
        // Always opens the first camera; SwitchCamera cycles through the others. The last feed is
        // released first.
        Destroy(webCamTexture);
        webCamTexture = new WebCamTexture(WebCamTexture.devices[0].name, 1000, 1000, 30);
        webCamTexture.Play();
        if (webCamTexture.height < webCamTexture.width)
        {
            // A 1280×720 feed on a 1080-wide screen makes the panel 1920×1080.
            rect.sizeDelta = new Vector2(Screen.width * ((float)webCamTexture.width / (float)webCamTexture.height), Screen.width);
            Debug.Log((float)webCamTexture.width / (float)webCamTexture.height);
        }
        panelCamera.GetComponent<Image>().material.mainTexture = webCamTexture;
    }

    /// <summary>
    /// Freezes the current frame and stops the feed. A landscape frame is cropped to a centered
    /// square, so 1280×720 keeps 720×720 starting at x 280. The previous capture is destroyed and
    /// replaced.
    /// </summary>
    public void StopCamera()
    {
        Texture2D tempTex = new Texture2D(webCamTexture.width, webCamTexture.height);
        tempTex.SetPixels(webCamTexture.GetPixels());
        webCamTexture.Stop();
        if(tempTex.height < tempTex.width)
        {
            Texture2D newTex = new Texture2D(tempTex.height, tempTex.height);
            for (int i = 0; i < newTex.height; i++)
            {
                for (int j = 0; j < newTex.width; j++)
                {
                    newTex.SetPixel(j, i, tempTex.GetPixel(j + (tempTex.width - tempTex.height) / 2, i));
                }
            }
            Destroy(tempTex);
            tempTex = newTex;
        }
        Destroy(image);
        image = tempTex;
    }

    /// <summary>
    /// Stops the feed, moves to the next device and wraps to 0; the device name is changed while
    /// stopped and the feed restarts. With one camera it just restarts the same feed.
    /// </summary>
    public void SwitchCamera()
    {
        webCamTexture.Stop();
        if (WebCamTexture.devices.Length > 1)
        {
            deviceUsing++;
            if (deviceUsing >= WebCamTexture.devices.Length)
            {
                deviceUsing = 0;
            }
            webCamTexture.deviceName = WebCamTexture.devices[deviceUsing].name;
        }
        webCamTexture.Play();
    }

    /// <summary>
    /// UsePhoto reads this scale back to decide how much of the capture to keep.
    /// </summary>
    public void AdjustZoom(float zoom)
    {
        panelCamera.GetComponent<RectTransform>().localScale = new Vector3(zoom, zoom, 1);
    }

    /// <summary>
    /// Crops the center of the capture by the zoom, so a 720 square at zoom 2 keeps 360 pixels
    /// starting at 180. The crop is passed to TextureScale.Bilinear with 50 and 50 and masked. The
    /// result becomes both sprites and the store image of the last skin in the list, which is then
    /// equipped.
    /// </summary>
    public void UsePhoto()
    {
        var zoom = panelCamera.GetComponent<RectTransform>().localScale.x;
        Texture2D tempTex = new Texture2D(Mathf.RoundToInt(image.width / zoom), Mathf.RoundToInt(image.height / zoom));

        for (int i = 0; i < tempTex.height; i++)
        {
            for (int j = 0; j < tempTex.width; j++)
            {
                tempTex.SetPixel(j, i, image.GetPixel(j + (image.width - tempTex.width) / 2, i + (image.height - tempTex.height) / 2));
            }
        }

        TextureScale.Bilinear(tempTex, 50, 50);

        var pixels = tempTex.GetPixels();
        var pixelsMask = mask.GetPixels();
        Debug.Log("tex: " + pixels.Length + "\nmask: " + pixelsMask.Length);
        for (int i = 0; i < pixels.Length; i++)
        {
            // Only fully transparent mask pixels are copied, so those parts of the photo become
            // transparent.
            if(pixelsMask[i].a == 0)
            {
                pixels[i] = pixelsMask[i];
            }
        }
        tempTex.SetPixels(pixels);
        tempTex.Apply();

        // Pivot at the center of the texture.
        Sprite newSpr = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), new Vector2(0.5f, 0.5f));

        skins[skins.Count - 1].spriteInGame = newSpr;
        skins[skins.Count - 1].sprite = newSpr;
        skins[skins.Count - 1].parent.GetComponentInChildren<Image>().sprite = newSpr;

        skins[skins.Count - 1].Use(skins.Count - 1);
    }

    public Slider soundSlider;

    public void ChangeVolume(float newVolume)
    {
        // Sets the global listener volume and saves right away.
        AudioListener.volume = newVolume;
        SaveAndLoad.instance.Save();
    }
}
