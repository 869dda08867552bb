using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Writes to the Unity console, prefixed with whom the message regards, e.g. "[Design] ...".
    /// The message is a string.Format format only when arguments are given.
    /// </summary>
    public static class Log
    {
        public enum Regards
        {
            Design,
            Development
        }

        public static void Info(Regards regards, string message, params object[] args)
        {
            Debug.Log(Format(regards, message, args));
        }

        public static void Warn(Regards regards, string message, params object[] args)
        {
            Debug.LogWarning(Format(regards, message, args));
        }

        public static void Error(Regards regards, string message, params object[] args)
        {
            Debug.LogError(Format(regards, message, args));
        }

        private static string Format(Regards regards, string message, object[] args)
        {
            if (args != null && args.Length > 0)
            {
                message = string.Format(message, args);
            }

            return string.Format("[{0}] {1}", regards, message);
        }
    }
}
