// Stand-in for the BeatDetection audio asset: its fields and callback types; it never analyses audio, so it is never active.
using UnityEngine;

public class BeatDetection : MonoBehaviour
{
    public enum EventType { Energy, HitHat, Kick, Snare }

    public class EventInfo
    {
        public EventType messageInfo;
    }

    public delegate void CallbackEventHandler(EventInfo eventInfo);

    public bool isActive;
    public CallbackEventHandler CallBackFunction;
}
