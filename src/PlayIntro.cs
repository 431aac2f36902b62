using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayIntro : MonoBehaviour {
  public string openScene = "startscreen";
void mobileIntro()
{
	#if UNITY_ANDROID
	Handheld.PlayFullScreenMovie("ingame_intro_mobile.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
	SceneManager.LoadScene(openScene);
	#endif
}


    // Use this for initialization
    void Start()
    {
		mobileIntro();
    }
}
