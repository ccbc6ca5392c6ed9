using System.Globalization;
using UnityEngine;

/// <summary>
/// Saves the game through PlayerPrefs and loads it in Awake, before GameManager.Start shows it. Items
/// load their own values in Item.LoadAfterUI.
/// </summary>
public class SaveAndLoad : MonoBehaviour
{
    public static SaveAndLoad instance;

    void Awake()
    {
        instance = this;
        GameManager gm = GetComponent<GameManager>();
        AdManager am = GetComponent<AdManager>();
        // A first start with no save keeps the scene's values.
        GameManager.money = PlayerPrefs.GetInt("money", GameManager.money);
        GameManager.gems = PlayerPrefs.GetInt("gems", GameManager.gems);
        // lastAdTime is Unix seconds, too large for a float, so it is kept as text.
        am.lastAdTime = double.Parse(PlayerPrefs.GetString("lastAdTime", am.lastAdTime.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        AudioListener.volume = PlayerPrefs.GetFloat("volume", AudioListener.volume);
        gm.soundSlider.value = AudioListener.volume;
        gm.skinInUse = PlayerPrefs.GetInt("skinInUse", gm.skinInUse);
        foreach (var skin in gm.skins)
        {
            skin.owned = PlayerPrefs.GetInt(Key("skin", skin.name, "owned"), skin.owned ? 1 : 0) == 1;
        }
    }

    public void Save()
    {
        GameManager gm = GetComponent<GameManager>();
        PlayerPrefs.SetInt("money", GameManager.money);
        PlayerPrefs.SetInt("gems", GameManager.gems);
        PlayerPrefs.SetString("lastAdTime", GetComponent<AdManager>().lastAdTime.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetFloat("volume", AudioListener.volume);
        PlayerPrefs.SetInt("skinInUse", gm.skinInUse);
        foreach (var skin in gm.skins)
        {
            PlayerPrefs.SetInt(Key("skin", skin.name, "owned"), skin.owned ? 1 : 0);
        }
        foreach (var item in gm.items)
        {
            PlayerPrefs.SetInt(Key("item", item.name, "level"), item.level);
            PlayerPrefs.SetInt(Key("item", item.name, "owned"), item.owned ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    // The key of a skin's or an item's saved value; Item.LoadAfterUI reads with it too.
    public static string Key(string kind, string name, string value)
    {
        return kind + "." + name + "." + value;
    }
}
