/*
 * Receives BeatDetection callbacks and raises one of four beat properties on a material for each
 * event, and flips beatToogle on kicks and snares. setupBeat registers the handler on the object
 * tagged MusicManager, or disables this component if that detector is inactive. Start and startup
 * both set the material to null and disable the component, and the handler returns at once while
 * the material is null.
 */
using UnityEngine;
using UnityEngine.Events;
public class beatCallback : MonoBehaviour
{
    GameObject AudioBeat;
    public Renderer quad;
    Material mats;

    public bool beatToogle;

    private void Awake()
    {
        instance = this;
    }

    public void MyCallbackEventHandler(BeatDetection.EventInfo eventInfo)
    {
        if (mats == null)
        {
            return;
        }
        // All four properties are set to zero first, so only the property for the current event
        // type ends at 5. An event type not listed leaves all four at zero.
        mats.SetFloat("_Beat1", 0);
        mats.SetFloat("_Beat2", 0);
        mats.SetFloat("_Beat3", 0);
        mats.SetFloat("_Beat4", 0);

        switch (eventInfo.messageInfo)
        {
            case BeatDetection.EventType.Energy:
                mats.SetFloat("_Beat4", 5);
                break;
            case BeatDetection.EventType.HitHat:
                mats.SetFloat("_Beat3", 5);
                break;
            case BeatDetection.EventType.Kick:
                mats.SetFloat("_Beat1", 5);
                beatToogle = !beatToogle;
                break;
            case BeatDetection.EventType.Snare:
                mats.SetFloat("_Beat2", 5);
                beatToogle = !beatToogle;
                break;
        }
    }

    public static beatCallback Instance
    {
        get
        {
            return instance;
        }
    }
    public static beatCallback instance = null;

    public void setupBeat()
    {
        AudioBeat = GameObject.FindWithTag("MusicManager");
        var r = AudioBeat.GetComponent<BeatDetection>();
        if (r.isActive)
        {
            r.CallBackFunction = new BeatDetection.CallbackEventHandler(MyCallbackEventHandler);
        }
        else
        {
            this.enabled = false;
        }
    }

    public bool hasSetup = false;

    // Update is called once per frame
    void Update()
    {
        if (GameData.instance != null)
        {
            startup();
        }
    }
    private void startup()
    {
        if (hasSetup)
        {
            return;
        }
        // hasSetup makes this run only once, even though Update calls it every frame once
        // GameData.instance exists.
        hasSetup = true;
        mats = null;
        this.enabled = false;
    }
    void Start()
    {
        hasSetup = true;
        mats = null;
        this.enabled = false;
    }
}
