/*
 * Holds a plant spot that starts either grown with its own collider off, or hidden with every
 * collider off but its own. When a trigger entry spends a seed of this type through GameManager,
 * it plays the grow animation and swaps to the child colliders.
 */
using UnityEngine;

public class SeedGermingController : MonoBehaviour
{
    public Animator anim;
    public bool activeByDefault;
    public SeedType seedtype;
    Collider2D collider;
    void Start()
    {
        if(activeByDefault)
        {
            SetAnimShowPlant();
            collider = GetComponent<Collider2D>();
            collider.enabled = false;
            return;
        }
        collider = GetComponent<Collider2D>();
        // Includes inactive children and this object's own collider, which is why it is enabled
        // again afterwards.
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);

        foreach (Collider2D cc in colliders)
        {
            cc.enabled = false;
        }
        collider.enabled = true;
    }

    public void SetAnimShowPlant()
    {
        anim.SetTrigger("showPlant");
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(GameManager.instance.CheckIfCanUse(seedtype))
        { 
            SetAnimShowPlant();
            Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
            foreach (Collider2D cc in colliders)
            {
                cc.enabled = true;
            }
            collider.enabled = false;
            Debug.Log("TRIGGEr ENTER");
        }
    }
}
