/*
 * Shows the sprite of each Dot-tagged collider while it overlaps this trigger and hides it when it
 * leaves.
 */
using UnityEngine;

public class CamCol : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Dot")
        {
            col.GetComponent<SpriteRenderer>().enabled = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Dot")
        {
            col.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
