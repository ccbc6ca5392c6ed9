using UnityEngine;

/// <summary>
/// A one-time pickup that pays "money" when the player touches it, then removes itself.
/// </summary>
public class CoinScript : MonoBehaviour
{
    public int money = 100;

    public GameObject sound;
    public GameObject text;
    bool collected;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Pays out on the first overlap. Destroy takes effect only at the frame's end, so collected
    /// keeps further calls before then from paying again.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        
        if(col.tag == "Player" && !collected)
        {
            collected = true;
            GameManager.AddCoins(money);
            // The sound is a separate object so it keeps playing after the coin is destroyed.
            GameObject coinSound = Instantiate(sound, transform.position, Quaternion.identity);
            coinSound.GetComponent<AudioSource>().clip = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinSound;
            coinSound.GetComponent<AudioSource>().pitch = Random.Range(GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinPitchMin
                , GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinPitchMax);
            coinSound.GetComponent<AudioSource>().Play();
            Destroy(coinSound, GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinSound.length);

            // The text is spawned before the coin is destroyed, because it uses the coin's
            // position.
            SpawnText();
            Destroy(this.gameObject);
        }
    }

    void SpawnText()
    {
        GameObject newText = Instantiate(text, transform.position, text.transform.rotation);
        newText.GetComponent<MeshRenderer>().sortingLayerName = "Effects";
        newText.GetComponent<TextMesh>().text = "+$" + money;
        Bounds tb = newText.GetComponent<MeshRenderer>().bounds;
        // Shifts the text right by its rendered width less 1.6 units, the same offset the coin
        // target uses.
        newText.transform.position = new Vector3(tb.max.x - tb.min.x + newText.transform.position.x - 1.6f,
            newText.transform.position.y, 0f);

        Destroy(newText, 2f);
    }
}
