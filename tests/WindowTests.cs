/*
 * Checks when the parry window opens and closes. A hit frame opens it for the configured length,
 * and a wind-up opens it only with ParryOnWindup. Bows open it only when allowed. Stagger, dodge
 * and encumbrance close it. An aborted wind-up closes after a grace period. OneParryPerSwing locks
 * it after one parry.
 */
using Xunit;

namespace ParryStrike.Tests
{
    public class WindowTests : Host
    {
        [Fact]
        public void TheHitFrameOpensTheWindowForItsLength()
        {
            Load();
            Swing();
            // Time.time starts at 100. A hit 0.29 s after the hit frame falls inside the 0.30 s
            // default window, and one at 0.31 s falls outside.
            Assert.True(Parried(after: 0.29f));
            Swing();
            Assert.False(Parried(after: 0.31f));
        }

        [Fact]
        public void TheWindupOpensTheWindowOnlyWithParryOnWindup()
        {
            Load();
            Swing(hitFrame: false);
            Assert.True(Parried());

            // With ParryOnWindup off, only the hit frame opens the window, so the same swing
            // becomes parryable after OnAttackTrigger.
            Settings.ParryOnWindup.Value = false;
            Swing(hitFrame: false);
            Assert.False(Parried());
            m_player.OnAttackTrigger();
            Assert.True(Parried());
        }

        [Fact]
        public void BowsOpenNoWindowUnlessAllowed()
        {
            Load();
            // Either signal shuts a bow out on its own: the item type, or a bow or crossbow skill
            // on a one-handed item.
            m_sword.m_shared.m_itemType = ItemDrop.ItemData.ItemType.Bow;
            Swing();
            Assert.False(Parried());

            m_sword.m_shared.m_itemType = ItemDrop.ItemData.ItemType.OneHandedWeapon;
            foreach (Skills.SkillType skill in new[] { Skills.SkillType.Bows, Skills.SkillType.Crossbows })
            {
                m_sword.m_shared.m_skillType = skill;
                Swing();
                Assert.False(Parried());
            }

            Settings.AllowBowParry.Value = true;
            Swing();
            Assert.True(Parried());
        }

        [Fact]
        public void StaggerDodgeAndEncumbranceCloseTheWindowForGood()
        {
            Load();
            foreach (string state in new[] { "stagger", "dodge", "encumbered" })
            {
                Swing();
                // Each state is set after the swing opens the window. Clearing it again, with no
                // time passed, still fails, so the window was closed rather than paused.
                m_player.m_staggering = state == "stagger";
                m_player.m_dodging = state == "dodge";
                m_player.m_encumbered = state == "encumbered";
                Assert.False(Parried(), state);
                m_player.m_staggering = m_player.m_dodging = m_player.m_encumbered = false;
                Assert.False(Parried(after: 0f), state);
            }
        }

        [Fact]
        public void AnAbortedWindupClosesAfterTheGrace()
        {
            Load();
            Swing(hitFrame: false);
            // Clearing m_inAttack stands for a wind-up that ends with no hit frame. A hit 0.1 s
            // later is still parried, and one 0.2 s later is not, so the grace period ends between
            // the two.
            m_player.m_inAttack = false;
            Assert.True(Parried(after: 0.1f));

            Swing(hitFrame: false);
            m_player.m_inAttack = false;
            Assert.False(Parried(after: 0.2f));
        }

        [Fact]
        public void OneParryPerSwingLocksTheWindowUntilTheNextSwing()
        {
            Load();
            Swing();
            Assert.True(Parried());
            Assert.False(Parried());
            // A refused StartAttack (the swing still runs) and a second hit frame do not unlock it.
            Assert.False(m_player.StartAttack(m_enemy, false));
            m_player.OnAttackTrigger();
            Assert.False(Parried());
            Swing();
            Assert.True(Parried());

            Settings.OneParryPerSwing.Value = false;
            Swing();
            Assert.True(Parried());
            Assert.True(Parried());
        }
    }
}
