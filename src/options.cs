/*
 * Binds the settings panel's sliders and toggles to the saved options in GameData. Awake keeps one
 * instance and fills the controls from the save, retrying every 0.1 s until GameData.instance
 * exists. The setters write control values back into the save and push volume and hero changes to
 * their managers. save persists everything through GameData.saveAll.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class options : MonoBehaviour
{
    public Slider sfxSlider;
    public Slider musicSlider;
    public Toggle moveCameraToggler;
    public Toggle speedToggler;
    public Toggle heroToggler;

    private bool isReady;
    public static options instance = null;

    public static options Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Keeps the setters from acting on control changes made before the controls are loaded
        // from the save, including changes made by setup itself.
        isReady = false;
        // A second copy destroys its own GameObject and does no setup.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        setup();
    }

    public void setup()
    {
        if (GameData.instance == null)
        {
            StartCoroutine(waitforData());

            return;
        }

        sfxSlider.value = GameData.instance.save.options.sfx;
        musicSlider.value = GameData.instance.save.options.music;
        moveCameraToggler.isOn = GameData.instance.save.options.moveCamera;
        speedToggler.isOn = GameData.instance.save.options.speedMode;
        heroToggler.isOn = GameData.instance.save.options.hero;

        // Set only after every control holds its saved value.
        isReady = true;
    }

    private System.Collections.IEnumerator waitforData()
    {
        yield return new WaitForSeconds(0.1f);
        setup();
    }

    public void setSFXVolume()
    {
        if (!isReady)
        {
            return;
        }

        GameData.instance.save.options.sfx = sfxSlider.value;
        SFXManager.instance.updateVolume(sfxSlider.value);
    }

    public void setMusicVolume()
    {
        if (!isReady)
        {
            return;
        }

        GameData.instance.save.options.music = musicSlider.value;
        Music.instance.setVolume(musicSlider.value);
    }

    public void setMoveCamera()
    {
        if (!isReady)
        {
            return;
        }

        GameData.instance.save.options.moveCamera = moveCameraToggler.isOn;
    }

    public void setSpeed()
    {
        if (!isReady)
        {
            return;
        }

        GameData.instance.save.options.speedMode = speedToggler.isOn;
    }

    public void setHero()
    {
        if (!isReady)
        {
            return;
        }

        // The hero may be absent from the scene, but the choice is saved either way.
        if (Hero.instance != null)
        {
            Hero.instance.toggle(heroToggler.isOn);
        }

        GameData.instance.save.options.hero = heroToggler.isOn;
    }

    public void save()
    {
        // The setters only change the in-memory save; this call persists it.
        GameData.instance.saveAll();
    }
}
