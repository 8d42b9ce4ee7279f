/*
 * Checks that the plug-in loads and unloads. Awake logs its settings and patches three host
 * methods under the plug-in's GUID. OnDestroy removes those patches. A second load does not
 * inherit the window of a swing made before the unload.
 */
using System.Linq;
using HarmonyLib;
using Xunit;

namespace ParryStrike.Tests
{
    public class LoadTests : Host
    {
        /// <summary>
        /// GetPatchInfo gives null for a method that has no patches, so the ?. together with ==
        /// true turns that case into false instead of throwing.
        /// </summary>
        private static bool PatchedByPlugin(System.Type type, string method)
            => Harmony.GetPatchInfo(AccessTools.Method(type, method))?.Owners.Contains(Plugin.Guid) == true;

        [Fact]
        public void AwakeLogsAndPatchesAndOnDestroyRemovesThePatchesAndTheWindow()
        {
            Load();
            Assert.Contains("Parry Strike v0.1.0 loaded. Strike parrying: on, window 0.30 s.", m_log.ToString());
            Assert.True(PatchedByPlugin(typeof(Character), "RPC_Damage"));
            Assert.True(PatchedByPlugin(typeof(Humanoid), "StartAttack"));
            Assert.True(PatchedByPlugin(typeof(Humanoid), "OnAttackTrigger"));

            Swing();
            Unload();
            Assert.False(PatchedByPlugin(typeof(Character), "RPC_Damage"));
            Assert.False(PatchedByPlugin(typeof(Humanoid), "StartAttack"));
            Assert.False(PatchedByPlugin(typeof(Humanoid), "OnAttackTrigger"));

            // Loaded again, the window of the swing before the unload is gone.
            Load();
            Assert.False(Parried());
        }
    }
}
