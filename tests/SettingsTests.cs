/*
 * Checks the .cfg handling. Read values are clamped. A missing file is written out with all 16
 * entries, their defaults and their ranges.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ParryStrike.Tests
{
    public class SettingsTests : Host
    {
        [Fact]
        public void TheCfgFileIsReadAndClampedOrWrittenWithEveryEntry()
        {
            // The reader skips the '#' line, and ParryWindow 9 is clamped to the 1.5 maximum, as
            // the log shows. With Enabled off, no hit is parried.
            Load("[General]\n# a player's note\nEnabled = false\nParryWindow = 9\n");
            Assert.Contains("Strike parrying: off, window 1.50 s.", m_log.ToString());
            Swing();
            Assert.False(Parried());
            Unload();

            File.Delete(ConfigPath);
            Load();
            string written = File.ReadAllText(ConfigPath);
            foreach (string section in new[] { "[General]", "[Balance]", "[Visual]", "[Debug]" })
                Assert.Contains(section, written);
            // Only the "Key = Value" lines begin with a word character; description and range
            // lines begin with '#'.
            Assert.Equal(16, Regex.Matches(written, @"^\w+ = \S+", RegexOptions.Multiline).Count);
            Assert.Contains("ParryWindow = 0.3", written);
            Assert.Contains("# Acceptable value range: From 0.05 to 1.5", written);
        }

        [Fact]
        public void ValuesAreClampedAndReadLive()
        {
            m_player.m_stamina = 150f;
            // StaminaCost 500 is clamped to 100, so stamina goes from 150 to 50. Later, a live
            // value of 20 takes 50 to 30.
            Load("[Balance]\nStaminaCost = 500\n");
            Swing();
            Assert.True(Parried());
            Assert.Equal(50f, m_player.m_stamina);

            Settings.StaminaCost.Value = 20f;
            Swing();
            Assert.True(Parried());
            Assert.Equal(30f, m_player.m_stamina);

            // A negative cost clamps to 0, the low end of its range.
            Settings.StaminaCost.Value = -5f;
            Assert.Equal(0f, Settings.StaminaCost.Value);
            Settings.Enabled.Value = false;
            Swing();
            Assert.False(Parried());
        }
    }
}
