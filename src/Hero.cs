/*
 * Wraps the hero's animator and sprite behind a static instance set in Awake; Start shows or hides
 * the hero according to the saved options, and other code fires animator triggers or a half-second
 * fade-out through it.
 */
using UnityEngine;
using DG.Tweening;

public class Hero : MonoBehaviour
{
    public static Hero instance = null;

    public Animator animator;
    public SpriteRenderer sprite;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        toggle(GameData.instance.save.options.hero);
    }

    public void trigger(string name)
    {
        animator.SetTrigger(name);
    }

    public void perfect()
    {
        animator.SetTrigger("perfect");
    }

    public void fadeOut()
    {
        sprite.DOFade(0f, 0.5f);
    }

    public void toggle(bool show)
    {
        gameObject.SetActive(show);
    }
}
