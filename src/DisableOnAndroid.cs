using UnityEngine;

public class DisableOnAndroid : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		gameObject.SetActive(false);
	}
}
