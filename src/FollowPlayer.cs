using UnityEngine;

/// <summary>
/// Attaches this object to the first "Player" it finds and centres it on that player.
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    GameObject player;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Searches every frame until a player exists, and again once the current one is destroyed.
        if(!player)
        {
            player = GameObject.FindGameObjectWithTag("Player");
            if(player)
            {
                this.transform.SetParent(player.transform);
                this.transform.localPosition = Vector3.zero;
            }
        }
    }
}
