using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A power-up (owned for one round) or an upgrade (bought level by level) in the store; the scene
/// fills the fields and StartPanelStore sets parent to its store entry.
/// </summary>
[System.Serializable]
public class Item
{
    public string name;
    public string desc;
    public Sprite image;
    public int costCoins;
    public int costGems;
    public bool upgradeable;
    public int level;
    public int maxLevel;
    public float upgradeFactor;
    public bool owned;
    public GameObject parent;

    // BuyItemConfirmed has already taken the price.
    public void Buy()
    {
        if (upgradeable)
        {
            level++;
        }
        else
        {
            owned = true;
        }
        SaveAndLoad.instance.Save();
        GameManager.gm.UpdateUI();
    }

    // End has just cleared owned, so the store offers the power-up again. The money text is left
    // alone: End counts it up on screen.
    public void OnRoundEnd()
    {
        if (!upgradeable)
        {
            parent.transform.FindChild("ButtonBuyCoins").GetComponentInChildren<Text>().text = "$" + costCoins;
            parent.transform.FindChild("ButtonBuyCoins").GetComponent<Button>().interactable = costCoins <= GameManager.money;
            parent.transform.FindChild("ButtonBuyGems").GetComponentInChildren<Text>().text = costGems + " Gems";
            parent.transform.FindChild("ButtonBuyGems").GetComponent<Button>().interactable = costGems <= GameManager.gems;
        }
    }

    // Takes back what SaveAndLoad stored; GameManager.Start's UpdateUI then shows it on the entry.
    public void LoadAfterUI()
    {
        level = PlayerPrefs.GetInt(SaveAndLoad.Key("item", name, "level"), level);
        owned = PlayerPrefs.GetInt(SaveAndLoad.Key("item", name, "owned"), owned ? 1 : 0) == 1;
    }
}
