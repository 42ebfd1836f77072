/*
 * Drives a 2D player from Input System callbacks: Move and Jump only record input, and FixedUpdate
 * applies it to the Rigidbody2D. Trigger and collision handlers react by tag: platforms get their
 * solid colliders enabled, seed pickups raise a counter through GameManager, bumpers push the
 * body, and restarters or enemies reload scene 0.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class CharacterController : MonoBehaviour
{
    private Rigidbody2D rb2D;
    private SpriteRenderer sprRenderer;

    [SerializeField]
    private float speed;
    private Vector2 movingDirection;

    [SerializeField]
    private bool jump;
    [SerializeField]
    private float jumpForce;
    [SerializeField]
    private bool isGrounded;
    [SerializeField]
    private float radius;
    [SerializeField]
    private Transform radiusCheck;
    [SerializeField]
    private LayerMask groundLayerMask;

    /// <summary>
    /// Assigned in Start, so it stays unset until this object's Start has run, and each later Start
    /// overwrites it.
    /// </summary>
    public static CharacterController instance;
    public Animator anim;
    [SerializeField]
    public bool isMoving { get; set; }
    public float maxDistanceBullet=40;
    [SerializeField]
    Vector2 forceBump;
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        sprRenderer = GetComponent<SpriteRenderer>();
        instance = this;
        
    }

    public void Move(InputAction.CallbackContext context)
    {
        movingDirection = context.ReadValue<Vector2>();

        if (movingDirection.x == 0)
        {
            anim.SetBool("isMoving",false);
            return;
        }
        anim.SetBool("isMoving", true);
        Vector3 sc = transform.localScale;
        // Sets only the sign of x scale and keeps its size: scale 2 with input -1 becomes -2, and
        // with input +1 stays 2.
        sc.x = (movingDirection.x < 0) ? Mathf.Abs(sc.x) * -1 : Mathf.Abs(sc.x);
        transform.localScale = sc;
        Debug.Log("Moving Direction" + movingDirection.ToString());
        Debug.Log("Move!");
    }

    public void Jump(InputAction.CallbackContext context)
    {
        // Only raises a flag; the flag stays set until a physics step finds the body grounded and
        // applies the force.
        if (context.ReadValueAsButton()&&isGrounded)
        {
            jump = true;
        }
        Debug.Log("Moving Direction" + movingDirection.ToString());
        Debug.Log("Move!");
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {

        // Grounded means any collider on groundLayerMask overlaps the circle of this radius around
        // radiusCheck.
        isGrounded = Physics2D.OverlapCircle(radiusCheck.position, radius, groundLayerMask);

        if (isGrounded)
        {
            if (jump)
            {
                rb2D.AddForce(Vector2.up * jumpForce);
                jump = false;
            }
        }
        // Horizontal velocity is replaced every step from input, while vertical velocity is kept
        // so gravity and the jump force still act.
        rb2D.velocity = new Vector2(movingDirection.x * speed, rb2D.velocity.y);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag=="platform")
        {
            // Enables only the non-trigger box colliders, leaving trigger colliders as they are.
            BoxCollider2D[] colliders = collision.GetComponentsInChildren<BoxCollider2D>();
            foreach(BoxCollider2D boxCollider in colliders)
            {
                if(!boxCollider.isTrigger)
                    boxCollider.enabled = true;
            }
           
        }
        if(collision.tag=="Restarter")
        {
            SceneManager.LoadScene(0);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag=="seedItem")
        {
            SeedItem seedItemEquiped = collision.gameObject.GetComponent<SeedItem>();

            // Expects the tagged object to carry a SeedItem; the pickup is destroyed once its type
            // is counted.
            GameManager.instance.EquipSeedItem(seedItemEquiped.seedSprite.seedType);
            Destroy(seedItemEquiped.gameObject);
        }

        if(collision.gameObject.tag=="Bumper")
        {
            rb2D.AddForce(forceBump);
        }

        if (collision.gameObject.tag == "Enemy")
        {
            SceneManager.LoadScene(0);
        }
    }
}
[System.Serializable]
public class SeedSprite
{
    public SeedType seedType;
    public Sprite sprSeed;
}
public enum SeedType { platform,salum,mushroom}
