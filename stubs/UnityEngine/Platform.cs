// Stand-in for Unity's Application, SystemInfo and Debug: a Linux desktop player whose log goes to standard error.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { English, French, German, Spanish, Unknown }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// This only prints the address to standard output; Unity opens it in the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
