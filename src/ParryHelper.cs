/*
 * Shared checks for the parry code: whether a player is the live local owner, whether their held
 * weapon may parry, and whether a hit comes from the front. It also gives a flat direction between
 * two characters. The direction helpers zero the y component first, and Trace writes only when
 * DebugLog is on.
 */
using UnityEngine;

namespace ParryStrike
{
    internal static class ParryHelper
    {
        internal static bool IsLocalPlayer(Player player)
        {
            return player != null
                && player == Player.m_localPlayer
                && player.IsOwner()
                && !player.IsDead();
        }

        internal static bool CanUseWeaponForParry(Player player)
        {
            if (!IsLocalPlayer(player))
                return false;

            // Стагер, кувырок или перегруз временно закрывают парирование.
            if (player.IsStaggering() || player.InDodge() || player.IsEncumbered())
                return false;

            ItemDrop.ItemData weapon = player.GetCurrentWeapon();
            if (weapon == null)
                return false;

            // With AllowBowParry on, any held weapon qualifies. Otherwise bows are rejected both
            // by item type and by the Bows or Crossbows skill, so a crossbow whose item type is
            // not Bow is still refused.
            if (Settings.AllowBowParry.Value)
                return true;

            if (weapon.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Bow)
                return false;

            Skills.SkillType skillType = weapon.m_shared.m_skillType;
            return skillType != Skills.SkillType.Bows && skillType != Skills.SkillType.Crossbows;
        }

        internal static bool IsFacingHit(Character defender, HitData hit)
        {
            Vector3 flatDir = hit.m_dir;
            flatDir.y = 0f;
            // A hit with under 0.01 horizontal length counts as frontal. Otherwise a dot at or
            // below zero means the hit travels against the defender's forward: -1 for a blow from
            // dead ahead, +1 from behind.
            if (flatDir.sqrMagnitude < 0.0001f)
                return true;
            return Vector3.Dot(flatDir, defender.transform.forward) <= 0f;
        }

        internal static Vector3 DirectionTo(Character from, Character to)
        {
            Vector3 dir = to.transform.position - from.transform.position;
            dir.y = 0f;
            return dir.sqrMagnitude < 0.0001f ? to.transform.forward : dir.normalized;
        }

        internal static void Trace(string message)
        {
            if (Settings.DebugLog.Value)
                Plugin.Log.LogInfo("[ParryStrike] " + message);
        }
    }
}
