/*
 * Wraps one BepInEx log source named CombatOverhaul, created lazily. The static info, warning and
 * error methods all go through the Logger property, which creates the source the first time any of
 * them is called.
 */
using BepInEx.Logging;
using UnityEngine;

namespace CombatOverhaul.Utilities
{
    internal class CO_Logging
    {
        private static ManualLogSource _logger;

        private static ManualLogSource Logger
        {
            get
            {
                if (_logger == null)
                {
                    Initialize();
                }
                return _logger;
            }
        }

        private static void Initialize()
        {
            _logger = BepInEx.Logging.Logger.CreateLogSource("CombatOverhaul");
        }

        public static void LogInfo(string info)
        {
            Logger.LogInfo(info);
        }

        public static void LogWarning(string warning)
        {
            Logger.LogWarning(warning);
        }

        public static void LogError(string error)
        {
            Logger.LogError(error);
        }
    }
}
