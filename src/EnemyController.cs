/*
 * Patrols an enemy back and forth between two transforms in a Start coroutine, flipping the sprite
 * on each leg, while Update scales a life bar to the remaining fraction of life. Each hit removes
 * one life, and at zero the win screen is shown and the enemy destroyed.
 */
using UnityEngine;
using System.Collections;

public class EnemyController : MonoBehaviour
{
    public int life=100;
    public float speedTime;
    public Transform start;
    public Transform end;
    public bool alive;
    [SerializeField]
    int originalLife;
    public SpriteRenderer spr;
    public Transform lifeBar;
    public IEnumerator Start()
    {
        originalLife =life;
        float t = 0;
        spr =GetComponent<SpriteRenderer>();
        while(life>0)
        {
            spr.flipX = true;
            while (t < 1)
            {

                transform.position = Vector3.Lerp(start.position, end.position, t);
                // Each leg takes about speedTime seconds: speedTime 2 with 0.02 s frames adds 0.01
                // per frame.
                t += Time.deltaTime / speedTime;
                yield return null;
            }
            spr.flipX = false;
            t = 0;
            while (t < 1)
            {
                transform.position = Vector3.Lerp(end.position, start.position, t);
                t += Time.deltaTime / speedTime;
                yield return null;
            }
            t = 0;

        }
        
        
    }

    internal void DecreaseLife()
    {
        life--;
        if(life<=0)
        {
            GameManager.instance.Win();
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        lifeBar.transform.localScale = new Vector3((float)life/originalLife, lifeBar.transform.localScale.y, lifeBar.transform.localScale.z);
    }
}
