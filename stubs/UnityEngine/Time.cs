// Stand-in for Unity's Time and Input: clocks that move only with the host's frames, and the keys, buttons
// and mouse position that the host sets.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is the same as deltaTime here, while Unity gives a smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void Clear()
        {
            time = deltaTime = unscaledDeltaTime = timeSinceLevelLoad = unscaledTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Space,
        Return,
        R
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        internal static readonly System.Collections.Generic.HashSet<string> buttons = new System.Collections.Generic.HashSet<string>();
        internal static readonly System.Collections.Generic.HashSet<KeyCode> keys = new System.Collections.Generic.HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// This is always empty here, unlike Unity, which lists the current touches.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }
    }
}
