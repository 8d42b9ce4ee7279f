/*
 * Checks logging. The first parry gets a notice, and Host resets its static flag so each test sees
 * it once. Lines tagged [ParryStrike] appear only when DebugLog is on.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ParryStrike.Tests
{
    public class ReportingTests : Host
    {
        [Fact]
        public void TheFirstParryIsLoggedOnceAndDebugLogTracesTheRest()
        {
            Load();
            Swing();
            Parried();
            Swing();
            Parried();
            string log = m_log.ToString();
            Assert.Single(Regex.Matches(log, "First parry: Brute, prevented 30 damage. The mechanic is working."));
            Assert.DoesNotContain("[ParryStrike]", log);

            // The setting is read live, so the change takes effect without a reload, and the
            // notice still does not repeat.
            Settings.DebugLog.Value = true;
            Swing();
            Parried();
            log = m_log.ToString();
            Assert.Contains("[ParryStrike] New swing, window reset.", log);
            Assert.Contains("[ParryStrike] Parry window opened (0.30 s).", log);
            Assert.Contains("[ParryStrike] Parry: Brute, prevented 30 damage.", log);
            Assert.Single(Regex.Matches(log, "First parry"));
        }
    }
}
