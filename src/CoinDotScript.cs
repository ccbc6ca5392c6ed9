/*
 * Counts Player collisions on a coin dot and pays money on the hit that brings the count to
 * hitsNeeded. Earlier hits shift the colour from startColor toward endColor and raise the hit
 * sound's pitch; the paying hit sets endColor, releases coin particles over time, plays the end
 * pitch and shows a floating amount label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinDotScript : MonoBehaviour
{
    public int money = 150;
    public int hitsNeeded = 2;
    float hits;
    SpriteRenderer sr;
    public Color startColor = Color.yellow;
    public Color endColor = Color.white;
    public float timeBetweenCoinSpawns = .1f;
    public int numOfCoins = 15;
    [SerializeField] GameObject coinParticle;

    public GameObject sound;
    public AudioClip clip;
    public GameObject text;

    
    // Start is called before the first frame update
    void Start()
    {
        hits = 0f;
        sr = GetComponent<SpriteRenderer>();
        sr.color = startColor;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Equality is tested before incrementing, so with hitsNeeded 2 the first hit only colours
        // and the second pays.
        if (col.transform.tag == "Player" && hits + 1 == hitsNeeded)
        {
            hits += 1f;
            GameManager.AddCoins(money);

            sr.color = endColor;

            StartCoroutine("SpawnCoins");

            GameObject bonusSound = Instantiate(sound, transform.position, Quaternion.identity);
            bonusSound.GetComponent<AudioSource>().clip = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotHit;
            bonusSound.GetComponent<AudioSource>().pitch = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotPitchEnd;
            bonusSound.GetComponent<AudioSource>().Play();
            // The sound object is removed once its clip has played.
            Destroy(bonusSound, GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotHit.length);

            SpawnText();
            
        }
        else if(col.transform.tag == "Player")
        {
            // Hits after the payout also take this branch, since hits + 1 is then past hitsNeeded,
            // so they pay nothing.
            hits += 1f;

            // At hits 1 of 2 the colour sits halfway between the two.
            sr.color = Color.Lerp(startColor, endColor, hits/hitsNeeded);

            GameObject bonusSound = Instantiate(sound, transform.position, Quaternion.identity);
            bonusSound.GetComponent<AudioSource>().clip = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotHit;
            // With a start pitch of 0.5 and hitsNeeded 2, hit 1 gives 0.5 + 0.5 × 2 / 2 × 1 = 1.0.
            bonusSound.GetComponent<AudioSource>().pitch = GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotPitchStart
                + (1- GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotPitchStart) * 2f / hitsNeeded * hits;
            bonusSound.GetComponent<AudioSource>().Play();
            Destroy(bonusSound, GameManager.gm.skins[GameManager.gm.skinInUse].sounds.coinDotHit.length);
        }
    }

    IEnumerator SpawnCoins()
    {
        // 15 coins 0.1 seconds apart take about 1.5 seconds to release.
        for(int i = 0; i < numOfCoins; i++)
        {
            Instantiate(coinParticle, this.transform.position, coinParticle.transform.rotation);
            yield return new WaitForSeconds(timeBetweenCoinSpawns);
        }
    }

    void SpawnText()
    {
        GameObject newText = Instantiate(text, transform.position, text.transform.rotation);
        newText.GetComponent<MeshRenderer>().sortingLayerName = "Effects";
        newText.GetComponent<TextMesh>().text = "+$" + money;
        Bounds tb = newText.GetComponent<MeshRenderer>().bounds;
        // Moves the label right by its own rendered width less 1.6, so a label 1 unit wide at x 0
        // lands at -0.6.
        newText.transform.position = new Vector3(tb.max.x - tb.min.x + newText.transform.position.x - 1.6f,
            newText.transform.position.y, 0f);

        Destroy(newText, 2f);
    }
}
