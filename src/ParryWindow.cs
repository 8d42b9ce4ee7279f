/*
 * Keeps a single parry window in static state, driven by two attack hooks. The StartAttack postfix
 * calls OnNewSwing, which clears the lock and may open the window for the wind-up. The
 * attack-trigger postfix calls OnHitFrame, which opens it for WindowDuration seconds from the hit
 * frame. ParryStrikePatch polls IsActiveFor on each incoming hit and calls Lock after a parry, and
 * the lock holds until the next OnNewSwing.
 */
using HarmonyLib;
using UnityEngine;

namespace ParryStrike
{
    /// <summary>
    /// Short, strike-bound window owned by the local defender client.
    /// </summary>
    internal static class ParryWindow
    {
        private const float WindupGrace = 0.15f;
        private const float MaxWindupTime = 2.0f;

        private static Player m_player;
        private static float m_expireAt;
        private static float m_graceUntil;
        private static bool m_open;
        private static bool m_pastHitFrame;
        private static bool m_locked;

        internal static void OnNewSwing(Player player, bool openDuringWindup)
        {
            m_player = player;
            m_locked = false;
            m_pastHitFrame = false;
            m_open = openDuringWindup;
            m_graceUntil = Time.time + WindupGrace;
            // During the wind-up the window is capped at 2 s from the start of the swing. With
            // wind-up parrying off, the expiry is 0 and m_open is false, so nothing is active
            // until the hit frame.
            m_expireAt = openDuringWindup ? Time.time + MaxWindupTime : 0f;
        }

        internal static void OnHitFrame(Player player, float duration)
        {
            // A locked window is not reopened by a later trigger of the same swing.
            if (m_locked || player == null)
                return;
            if (m_player != player)
            {
                m_player = player;
                m_locked = false;
            }
            m_open = true;
            m_pastHitFrame = true;
            // The duration has a 0.01 s floor. At Time.time 10.0 with a duration of 0.30, the
            // window expires at 10.3.
            m_expireAt = Time.time + Mathf.Max(0.01f, duration);
        }

        internal static bool IsActiveFor(Player player)
        {
            if (!m_open || m_locked || player == null || m_player != player)
                return false;

            if (player.IsDead() || player.IsStaggering() || player.InDodge() || player.IsEncumbered())
            {
                Close();
                return false;
            }

            if (Time.time > m_expireAt)
            {
                Close();
                return false;
            }

            // Before the hit frame, the window survives only while the player is still attacking
            // or within 0.15 s of the swing's start. A wind-up that ends without a hit frame
            // therefore closes it.
            if (!m_pastHitFrame && !player.InAttack() && Time.time > m_graceUntil)
            {
                Close();
                return false;
            }

            return true;
        }

        internal static void Lock()
        {
            m_open = false;
            m_locked = true;
            m_expireAt = 0f;
        }

        /// <summary>
        /// Close clears the owner and the timers but not m_locked, which only OnNewSwing clears.
        /// </summary>
        internal static void Close()
        {
            m_player = null;
            m_expireAt = 0f;
            m_graceUntil = 0f;
            m_open = false;
            m_pastHitFrame = false;
        }
    }

    [HarmonyPatch(typeof(Humanoid), "StartAttack")]
    internal static class ParryWindowStartPatch
    {
        private static void Postfix(Humanoid __instance, bool __result)
        {
            if (!__result || !Settings.Enabled.Value)
                return;

            Player player = __instance as Player;
            if (player == null || !ParryHelper.IsLocalPlayer(player))
                return;

            bool canParry = ParryHelper.CanUseWeaponForParry(player);

            ParryWindow.OnNewSwing(player, canParry && Settings.ParryOnWindup.Value);
            ParryHelper.Trace(canParry
                ? "New swing, window reset."
                : "New swing, parrying is unavailable with this weapon.");
        }
    }

    [HarmonyPatch(typeof(Humanoid), "OnAttackTrigger")]
    internal static class ParryWindowTriggerPatch
    {
        private static void Postfix(Humanoid __instance)
        {
            if (!Settings.Enabled.Value)
                return;

            Player player = __instance as Player;
            if (player == null || !ParryHelper.IsLocalPlayer(player))
                return;

            if (!ParryHelper.CanUseWeaponForParry(player))
            {
                ParryWindow.Close();
                return;
            }

            ParryWindow.OnHitFrame(player, Settings.WindowDuration.Value);
            ParryHelper.Trace("Parry window opened (" + Settings.WindowDuration.Value.ToString("0.00") + " s).");
        }
    }
}
