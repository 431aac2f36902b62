using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// txt is exposed for the Inspector; this script adds no behaviour of its own.
/// </summary>
public class DLC : MonoBehaviour {
	public Text txt;
	// Use this for initialization
	void Awake () {
	}
}
