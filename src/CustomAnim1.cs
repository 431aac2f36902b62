/*
 * Initializes DOTween with recycling off, safe mode on and error-only logging, then flips the
 * object 180 degrees on x and back forever, one second each way.
 */
using DG.Tweening;
using UnityEngine;

public class CustomAnim1 : MonoBehaviour {

    // Use this for initialization
    void Start () {

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        transform.DORotate(new Vector3(-180, 0, 0), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
