/*
 * Each physics step, pulls the rigidbodies of colliders inside range toward this object, leaving
 * out its own body and Player-tagged colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinMagnetScript : MonoBehaviour
{
    Rigidbody2D ownRb;
    public float range = 1.0f;
    public float mass = 2.0f;

    float maxSpeed = 5f;

    // Start is called before the first frame update
    void Start()
    {
        ownRb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, range);
        // Bodies already pulled this step are listed so a body with several colliders is pulled
        // once.
        List<Rigidbody2D> checkedRbs = new List<Rigidbody2D>();
        foreach(Collider2D collider in colliders)
        {
            Rigidbody2D rb = collider.attachedRigidbody;

            if (rb != null && rb != ownRb && !checkedRbs.Contains(rb) && collider.tag != "Player")
            {
                checkedRbs.Add(rb);
                Vector3 direction = transform.position - collider.transform.position;
                // Dividing by the squared distance gives a force of mass over distance, so mass 2
                // at 0.5 away gives 4.
                rb.AddForce(new Vector2(direction.x / direction.sqrMagnitude * mass,
                    direction.y / direction.sqrMagnitude * mass));
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, range);
    }
}
