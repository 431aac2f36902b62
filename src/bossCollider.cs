/*
 * Fades a set of sprites to 0.4 alpha and switches off lights while something is inside this
 * object's 2D trigger, then restores them half a second after it leaves. Fading out only happens
 * after activate, and deactivate restores everything at once. Awake publishes the last created
 * component as the static instance.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class bossCollider : MonoBehaviour
{
    public static bossCollider Instance
    {
        get
        {
            return instance;
        }
    }
    public static bossCollider instance = null;

    public bool isActive = false;
    private void Awake()
    {
        instance = this;
    }

    public void activate()
    {
        isActive = true;
    }

    public void deactivate()
    {
        isActive = false;
        FadeIn();
    }

    public SpriteRenderer[] sprites;
    public Light[] lights;
    
    Color c;
    public bool isOn = false;
    private float alpha = 0.4f;

    public void FadeOut()
    {
        if (!isActive)
        {
            return;
        }
        for (int i=0; i<sprites.Length; i++) {
            if (sprites[i] != null) 
            {
                // Each sprite's tween has the id bf_ plus its index, so killing that id stops any
                // fade already running on the sprite before the new one starts. DOTween ids are
                // global, so any other object that uses the same ids is affected too.
                DOTween.Kill("bf_"+i);
                sprites[i].DOFade(alpha, 0.25f).SetId("bf_"+i);
            }
        }

        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] != null)
            {
                lights[i].enabled = false;
            }
        }
    }

    IEnumerator showDelay()
    {
        yield return new WaitForSeconds(0.5f);
        FadeIn();
    }
    public void FadeIn()
    {
        // Skips the restore while active and something is still inside. When inactive, as after
        // deactivate, it always restores.
        if (isActive && isOn) {
            return;
        }
        StopAllCoroutines();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null)
            {
                DOTween.Kill("bf_"+i);
                sprites[i].DOFade(1, 0.35f).SetId("bf_"+i);
            }
        }

        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] != null)
            {
                lights[i].enabled = true;
            }
        }
    }
    
    void OnTriggerEnter2D(Collider2D coll)
    {
        isOn = true;
        StopAllCoroutines();
        FadeOut();
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        isOn = false;
        StopAllCoroutines();
        StartCoroutine(showDelay());
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        isOn = true;
    }
}
