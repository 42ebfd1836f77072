/*
 * Launches a projectile once on Start, destroys it beyond the player's maxDistanceBullet, and on
 * hitting an Enemy takes one life and disappears.
 */
using UnityEngine;

public class HammerBullet : MonoBehaviour
{
    Rigidbody2D rb2d;
    [SerializeField]
    float force;
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        Shoot();
    }

    void Shoot()
    {
        // A negative x scale reverses both the push and the spin.
        rb2d.AddForce(transform.right * force * (transform.localScale.x > 0 ? 1 : -1));
        rb2d.AddTorque(-0.5f* (transform.localScale.x > 0 ? 1 : -1));
    }

    private void Update()
    {
        if(Vector2.Distance(transform.position,CharacterController.instance.transform.position)> CharacterController.instance.maxDistanceBullet)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag=="Enemy")
        {
            collision.gameObject.GetComponent<EnemyController>().DecreaseLife();
            Destroy(gameObject);
        }
    }

}
