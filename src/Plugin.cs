/*
 * BepInEx entry point. Awake stores the logger, binds the configuration and then applies every
 * Harmony patch in the assembly, so patched code can read Settings from its first call. OnDestroy
 * closes any open window and removes only this plugin's patches. ReportParry logs a one-time
 * confirmation on the first parry since load and, when DebugLog is on, logs every parry.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace ParryStrike
{
    [BepInPlugin(Guid, DisplayName, Version)]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "calreza.parrystrike";
        public const string DisplayName = "Parry Strike";
        public const string Version = "0.1.0";

        internal static Plugin Instance { get; private set; }
        internal static ManualLogSource Log { get; private set; }
        internal static Harmony Harmony { get; private set; }

        private static bool m_firstParryLogged;

        private void Awake()
        {
            Instance = this;
            Log = Logger;

            Settings.Bind(Config);

            Harmony = new Harmony(Guid);
            Harmony.PatchAll();

            Log.LogInfo(DisplayName + " v" + Version + " loaded. Strike parrying: "
                + (Settings.Enabled.Value ? "on" : "off")
                + ", window " + Settings.WindowDuration.Value.ToString("0.00") + " s.");
        }

        private void OnDestroy()
        {
            ParryWindow.Close();
            Harmony?.UnpatchAll(Guid);
        }

        internal static void ReportParry(string attackerName, float prevented)
        {
            if (!m_firstParryLogged)
            {
                m_firstParryLogged = true;
                // Prevented damage is rounded to one decimal, so 23.47 prints as 23.5.
                Log.LogInfo("First parry: " + attackerName + ", prevented " + prevented.ToString("0.#")
                    + " damage. The mechanic is working.");
            }
            if (Settings.DebugLog.Value)
                Log.LogInfo("[ParryStrike] Parry: " + attackerName + ", prevented "
                    + prevented.ToString("0.#") + " damage.");
        }
    }
}
