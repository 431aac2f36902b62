/*
 * Cycles a UI Image, SpriteRenderer or Text, whichever is found first on the object, through the
 * colors list with linear DOTween tweens. Each tween's completion starts the next one, so the loop
 * runs until stop kills the tweens tagged with this component's id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class TweenColors : MonoBehaviour {

	private string id;

	public float duration = 1.0f;
	public bool isActive = true;
	public List<Color32> colors = new List<Color32>();

	private Image img;
	private SpriteRenderer sprite;
	private Text currentText;
	/// <summary>
	/// Starts at -1 so the first advance targets colors[0]; with three colors the targets run 0, 1,
	/// 2, 0, 1 and so on.
	/// </summary>
	private int current = -1;

	void Start () {
		id = Guid.NewGuid().ToString();
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		img = GetComponent<Image>();
		if(img == null){
			sprite = GetComponent<SpriteRenderer>();
		}
		if(sprite == null){
			currentText= GetComponent<Text>();
		}
		if(isActive){
			tweenColor();
		}
    }

	private void tweenColor(){
		current++;
		if(current >= colors.Count){
			current = 0;
		}
		if(img != null){
			img.DOColor(colors[current], duration).SetId(id).SetEase(Ease.Linear).OnComplete(tweenColor);
		}else{
			if(sprite != null){
				sprite.DOColor(colors[current], duration).SetId(id).SetEase(Ease.Linear).OnComplete(tweenColor);
			}else{
				currentText.DOColor(colors[current], duration).SetId(id).SetEase(Ease.Linear).OnComplete(tweenColor);
			}
		}
	}

	public void stop(){
		DOTween.Kill(id);
		StopAllCoroutines();
		isActive = false;
	}

	/// <summary>
	/// Kills this component's chain first so calling start while it already runs leaves a single
	/// loop.
	/// </summary>
	public void start(){
		DOTween.Kill(id);
		StopAllCoroutines();
		isActive = true;
		tweenColor();
	}
}
