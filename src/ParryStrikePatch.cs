/*
 * Cancels an incoming hit to the local player when a parry window is open and the hit qualifies,
 * and applies the parry's costs and rewards in its place. Prefix first runs cheap ownership
 * checks, then asks ParryWindow whether a window is active, then filters the hit in
 * IsParryCandidate. Only after all that does it call TryParry, which spends stamina and fires the
 * effects. A false return from a Harmony prefix skips the original damage handler; every other
 * path returns true, and the hit lands as usual.
 */
using HarmonyLib;
using UnityEngine;

namespace ParryStrike
{
    /// <summary>
    /// Parrying is resolved in RPC_Damage on the defender's own client.
    /// </summary>
    [HarmonyPatch(typeof(Character), "RPC_Damage")]
    internal static class ParryStrikePatch
    {
        private static bool Prefix(Character __instance, HitData hit)
        {
            if (!Settings.Enabled.Value || hit == null)
                return true;

            Player player = __instance as Player;
            if (player == null)
                return true;

            // Only the owning local client resolves parries, so remote copies of this player fall
            // through to normal handling.
            if (player != Player.m_localPlayer || !player.IsOwner() || player.IsDead())
                return true;

            if (!ParryWindow.IsActiveFor(player))
                return true;

            Character attacker = hit.GetAttacker();
            if (!IsParryCandidate(player, attacker, hit))
                return true;

            if (!TryParry(player, attacker, hit))
                return true;

            return false; // hit fully negated on the defender's client
        }

        private static bool IsParryCandidate(Player player, Character attacker, HitData hit)
        {
            if (attacker == null || attacker == player || attacker.IsDead())
                return false;
            if (!hit.m_blockable)
                return false;
            if (Settings.OnlyMelee.Value && hit.m_ranged)
                return false;
            if (hit.m_hitType != HitData.HitType.EnemyHit && hit.m_hitType != HitData.HitType.PlayerHit)
                return false;
            if (attacker.IsPlayer() && !player.IsPVPEnabled())
                return false;

            if (!ParryHelper.IsFacingHit(player, hit))
                return false;

            // A player who is already holding block is left to the normal block handling instead
            // of being parried.
            return !player.IsBlocking();
        }

        private static bool TryParry(Player player, Character attacker, HitData hit)
        {
            ItemDrop.ItemData currentWeapon = player.GetCurrentWeapon();
            // Effects come from the held weapon or, without one, the left-hand item. Durability
            // below is taken only from the held weapon.
            ItemDrop.ItemData weapon = currentWeapon ?? player.LeftItem;
            if (weapon == null)
                return false;

            float stamina = Mathf.Max(0f, Settings.StaminaCost.Value);
            if (stamina > 0f)
            {
                // This check runs before any effect is created, so a failed parry leaves no
                // stamina, visual or stat change, and the hit proceeds.
                if (!player.HaveStamina(stamina))
                {
                    ParryHelper.Trace("Parry failed: not enough stamina.");
                    return false;
                }
                player.UseStamina(stamina);
            }

            float prevented = hit.GetTotalDamage();

            weapon.m_shared.m_blockEffect.Create(hit.m_point, Quaternion.identity, null,
                1f, -1, player.GetZDOID());
            player.m_perfectBlockEffect.Create(hit.m_point, Quaternion.identity, null,
                1f, -1, player.GetZDOID());

            if (Settings.ShowDamageText.Value && DamageText.instance != null)
                DamageText.instance.ShowText(DamageText.TextType.Blocked,
                    hit.m_point + Vector3.up * 0.5f, prevented, true);

            if (Settings.DeflectAttacker.Value)
            {
                // Force is the largest of the weapon's deflection force, the incoming push and a
                // floor of 5, scaled by the multiplier. Deflection 20, push 10 and multiplier 1.5
                // give 30; a multiplier of 0 gives 0 and skips the push.
                float force = Mathf.Max(weapon.GetDeflectionForce(), hit.m_pushForce, 5f)
                              * Settings.DeflectForceMultiplier.Value;
                if (force > 0f)
                    attacker.Damage(new HitData { m_pushForce = force, m_dir = ParryHelper.DirectionTo(player, attacker) });
            }

            if (Settings.StaggerAttacker.Value && attacker.m_staggerWhenBlocked)
                attacker.Stagger(-hit.m_dir);

            if (Settings.RaiseBlockingSkill.Value)
                player.RaiseSkill(Skills.SkillType.Blocking, 2f);

            if (Settings.AdrenalineGain.Value > 0f)
                player.AddAdrenaline(Settings.AdrenalineGain.Value);

            if (Settings.DurabilityLoss.Value && currentWeapon != null && currentWeapon.m_shared.m_useDurability)
                currentWeapon.m_durability -= currentWeapon.m_shared.m_useDurabilityDrain * Game.m_durabilityRate;

            if (weapon.m_shared.m_perfectBlockStatusEffect != null)
                player.GetSEMan().AddStatusEffect(weapon.m_shared.m_perfectBlockStatusEffect, true,
                    weapon.m_worldLevel, player.GetSkillLevel(Skills.SkillType.Blocking), -1);

            if (Settings.FreezeFrame.Value)
                player.FreezeFrame(0.1f);

            // Locking makes IsActiveFor return false until the next swing resets the window, so
            // one swing cannot parry twice.
            if (Settings.OneParryPerSwing.Value)
                ParryWindow.Lock();

            Plugin.ReportParry(attacker.name, prevented);
            return true;
        }
    }
}
