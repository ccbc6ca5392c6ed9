/*
 * Keeps a Delete button locked for a countdown each time baseObject becomes active, showing the
 * remaining whole seconds on its label. Stop clears the started flag and hides baseObject, so the
 * next activation restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCountDown : MonoBehaviour
{
    public GameObject baseObject;

    public float seconds = 3f;
    private float timeLeft = 3f;

    private bool started = false;
    private Button button;
    private Text buttonText;

    // Start is called before the first frame update
    void Start()
    {
        timeLeft = seconds;
        button = GetComponent<Button>();
        buttonText = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first frame of an activation resets the timer; later frames take the started
        // branch.
        if (baseObject.activeInHierarchy && !started)
        {
            started = true;
            timeLeft = seconds;
            button.interactable = false;
        }
        else if (started)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
                // Ceil rounds up, so 2.6 seconds left reads Delete (3).
                buttonText.text = "Delete (" + Mathf.Ceil(timeLeft) + ")";
            }
            else
            {
                buttonText.text = "Delete";
                button.interactable = true;
            }
        }
    }

    public void Stop()
    { 
        started = false;
        baseObject.SetActive(false);
    }

}
