using UnityEngine;

public class CoinParticleScript : MonoBehaviour
{
    public float fadeTime = 3f;
    public float forceUpMin = 0.9f;
    public float forceUpMax = 1.1f;
    public float forceRightLeftMin = -1f;
    public float forceRightLeftMax = 1f;
    SpriteRenderer sr;
    Rigidbody2D rb;

    public GameObject sound;
    
    // Start is called before the first frame update
    void Start()
    {
        // Each particle gets a small random push, mostly upward, and plays its own coin sound.
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(new Vector2(Random.Range(forceRightLeftMin, forceRightLeftMax), Random.Range(forceUpMin, forceUpMax)));

        GameObject coinSound = Instantiate(sound, transform.position, Quaternion.identity);
        coinSound.GetComponent<AudioSource>().clip = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinSound;
        // Random pitch between the skin's limits keeps many coins in a row from sounding the same.
        coinSound.GetComponent<AudioSource>().pitch = Random.Range(GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinPitchMin, GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinPitchMax);
        coinSound.GetComponent<AudioSource>().Play();
        Destroy(coinSound, GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinSound.length);
    }

    // Update is called once per frame
    void Update()
    {
        // Colour eases toward transparent yellow, fadeTime share per second; the object is
        // destroyed once alpha falls below 0.05.
        sr.color = Color.Lerp(sr.color, new Color(1f, 1f, 0f, 0f), fadeTime * Time.deltaTime);
        if(sr.color.a < 0.05f)
        {
            Destroy(this.gameObject);
        }
    }
}
