using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A look for the ball with its own sounds; StartStoreSkins sets parent and useButton.
/// </summary>
[System.Serializable]
public class Skin
{
    public string name;
    public string desc;
    public Sprite sprite;
    public Sprite spriteInGame;
    public int costCoins;
    public int costGems;
    public bool owned;
    public GameObject parent;
    public Button useButton;
    public SkinSounds sounds;

    public void Buy()
    {
        owned = true;
        useButton.gameObject.SetActive(true);
        SaveAndLoad.instance.Save();
    }

    public void Use(int id)
    {
        GameManager.gm.skinInUse = id;
        // "OwnSkin" shows its in-game sprite, as GameManager.Update does for a new ball.
        GameManager.gm.UpdateSkin(name == "OwnSkin" ? spriteInGame : sprite);
        SaveAndLoad.instance.Save();
    }
}

/// <summary>
/// The sounds a skin plays and their pitches.
/// </summary>
[System.Serializable]
public class SkinSounds
{
    public AudioClip startSound;
    public AudioClip coinSound;
    public AudioClip coinDotHit;
    public float coinPitchMin = 1f;
    public float coinPitchMax = 1f;
    public float coinDotPitchStart = 1f;
    public float coinDotPitchEnd = 1f;
}
