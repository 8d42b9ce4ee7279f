/*
 * Checks what a parry does and when it is refused. An in-window hit leaves the player's health
 * alone, yet it still charges stamina, skill, adrenaline and durability, pushes and staggers the
 * enemy, and asks for effects, text, a status effect and a frame freeze. Each ineligible hit lands
 * and takes no stamina.
 */
using System;
using UnityEngine;
using Xunit;

namespace ParryStrike.Tests
{
    public class ParryTests : Host
    {
        /// <summary>
        /// Ties each cost and effect of a parry to the host state it changes.
        /// </summary>
        [Fact]
        public void AnInWindowHitIsDroppedWithItsCostsAndEffects()
        {
            var perfectBlock = new StatusEffect();
            m_sword.m_shared.m_useDurability = true;
            m_sword.m_shared.m_useDurabilityDrain = 2f;
            m_sword.m_shared.m_perfectBlockStatusEffect = perfectBlock;
            Load();
            Swing();
            Assert.True(Parried());

            // With default settings, stamina drops from 100 to 90, the enemy is pushed 5 units
            // along +z (away from the player at the origin), and durability drops by the drain of
            // 2 at Game.m_durabilityRate 1.
            Assert.Equal(100f, m_player.m_health);
            Assert.Equal(90f, m_player.m_stamina);
            Assert.Equal(new Vector3(0f, 0f, 5f).ToString(), m_enemy.m_push.ToString());
            Assert.True(m_enemy.IsStaggering());
            Assert.Equal(2f, m_player.m_skillRaised[Skills.SkillType.Blocking]);
            Assert.Equal(5f, m_player.m_adrenaline);
            Assert.Equal(98f, m_sword.m_durability);
            Assert.Same(perfectBlock, Assert.Single(m_player.GetSEMan().m_added));
            Assert.Equal(0.1f, m_player.m_freezeFrame);
            // The Blocked text carries the hit's full 30 damage.
            Assert.Equal((DamageText.TextType.Blocked, 30f), Assert.Single(DamageText.instance.m_shown));
            Assert.Single(m_sword.m_shared.m_blockEffect.m_createdAt);
            Assert.Single(m_player.m_perfectBlockEffect.m_createdAt);
        }

        [Fact]
        public void IneligibleHitsLand()
        {
            var otherPlayer = new Player { name = "Other" };
            // Each case breaks one condition of an otherwise parryable hit. Some cases change the
            // player rather than the hit, so the loop resets health, stamina and the shield first.
            var cases = new (string name, Action<HitData> setUp)[]
            {
                ("too little stamina", hit => m_player.m_stamina = 5f),
                ("ranged", hit => hit.m_ranged = true),
                ("from behind", hit => hit.m_dir = new Vector3(0f, 0f, 1f)),
                ("raised shield", hit => m_player.m_blocking = true),
                ("player without PvP", hit => { hit.m_attacker = otherPlayer; hit.m_hitType = HitData.HitType.PlayerHit; }),
                ("unblockable", hit => hit.m_blockable = false),
            };
            Load();
            foreach ((string name, Action<HitData> setUp) in cases)
            {
                m_player.m_health = m_player.m_stamina = 100f;
                m_player.m_blocking = false;
                // A fresh swing each time keeps one case's parry lock or closed window out of the
                // next case.
                Swing();
                HitData hit = EnemyHit();
                setUp(hit);
                float stamina = m_player.m_stamina;
                Assert.False(Parried(hit), name);
                // A refused hit must not charge the parry's stamina cost either.
                Assert.Equal(stamina, m_player.m_stamina);
            }

            // The same other player's hit becomes parryable once the local player has PvP on.
            m_player.m_pvp = true;
            Swing();
            Assert.True(Parried(new HitData
            {
                m_damage = 10f, m_attacker = otherPlayer, m_blockable = true, m_hitType = HitData.HitType.PlayerHit,
            }));
        }
    }
}
