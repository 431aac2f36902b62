using UnityEngine;

public class DisableOnAndroid : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Done in Awake, so on Android this object's Start and Update never run.
		if (Application.platform == RuntimePlatform.Android)
			gameObject.SetActive(false);
	}
}
