/*
 * Moves the camera after the Player-tagged object each physics step, searching for one whenever it
 * has none. Once the player is at or below GameManager.endPoint, the camera eases to a fixed
 * height there and starts the manager's End coroutine.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private Transform target;
    private GameManager gm;
    /// <summary>
    /// Set when End starts so it runs once per player; cleared when a new player is found.
    /// </summary>
    private bool ended = false;
    public float followSpeed = 1f;
    public float offset = -4f;

    // Start is called before the first frame update
    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        if (!target)
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {
                target = GameObject.FindGameObjectWithTag("Player").transform;
                ended = false;
            }
        }
        else
        {
            if (target.position.y > GameManager.endPoint)
            {
                // Each step closes followSpeed times the step time of the gap, so 1 with a 0.02
                // second step covers 2%.
                transform.position = Vector3.Lerp(transform.position, new Vector3(0f, target.position.y + offset, -10f), followSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, new Vector3(0f, GameManager.endPoint + offset, -10f), followSpeed * Time.deltaTime);
                if(!ended)
                {
                    ended = true;
                    StartCoroutine(gm.End());
                }
            }
        }
        Debug.DrawLine(new Vector3(-5f, GameManager.endPoint, 0f), new Vector3(5f, GameManager.endPoint, 0f));
    }
}
