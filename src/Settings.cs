/*
 * Declares and binds every configuration entry the parry code reads, grouped into the General,
 * Balance, Visual and Debug sections of the BepInEx config file. Bind must run before any patch
 * reads an entry's Value, because the fields stay null until then. The descriptions are bilingual.
 * Ranged entries use AcceptableValueRange, so the config system clamps values that fall outside
 * the range.
 */
using BepInEx.Configuration;

namespace ParryStrike
{
    internal static class Settings
    {
        internal static ConfigEntry<bool> Enabled;
        /// <summary>
        /// The attack-trigger postfix reads this as the hit-frame window length, and it is logged
        /// at load. It is bound under the key ParryWindow, not WindowDuration.
        /// </summary>
        internal static ConfigEntry<float> WindowDuration;
        /// <summary>
        /// When on, the window opens at StartAttack, limited by ParryWindow's fixed 2 s cap instead
        /// of by WindowDuration.
        /// </summary>
        internal static ConfigEntry<bool> ParryOnWindup;
        internal static ConfigEntry<bool> OnlyMelee;
        /// <summary>
        /// Causes ParryWindow.Lock after each successful parry.
        /// </summary>
        internal static ConfigEntry<bool> OneParryPerSwing;
        /// <summary>
        /// Checked in ParryHelper.CanUseWeaponForParry both at the start of the swing and at the
        /// hit frame.
        /// </summary>
        internal static ConfigEntry<bool> AllowBowParry;

        /// <summary>
        /// Spent only on a successful parry; a player without enough stamina takes the hit
        /// normally.
        /// </summary>
        internal static ConfigEntry<float> StaminaCost;
        /// <summary>
        /// Also requires the attacker's own m_staggerWhenBlocked flag.
        /// </summary>
        internal static ConfigEntry<bool> StaggerAttacker;
        internal static ConfigEntry<bool> DeflectAttacker;
        /// <summary>
        /// Scales the knockback force computed in TryParry; 0 disables the push even when
        /// DeflectAttacker is on.
        /// </summary>
        internal static ConfigEntry<float> DeflectForceMultiplier;
        internal static ConfigEntry<bool> RaiseBlockingSkill;
        internal static ConfigEntry<float> AdrenalineGain;
        /// <summary>
        /// Drains only the held weapon, by its use-durability drain times the game's global
        /// durability rate.
        /// </summary>
        internal static ConfigEntry<bool> DurabilityLoss;

        internal static ConfigEntry<bool> ShowDamageText;
        internal static ConfigEntry<bool> FreezeFrame;

        /// <summary>
        /// Gates both ParryHelper.Trace and the per-parry line in Plugin.ReportParry.
        /// </summary>
        internal static ConfigEntry<bool> DebugLog;

        internal static void Bind(ConfigFile cfg)
        {
            // The section and key strings identify stored values, so renaming one makes existing
            // user settings fall back to their defaults.
            Enabled = cfg.Bind("General", "Enabled", true,
                "Enable parrying enemy attacks with your own swing.\nВключить парирование атаки врага собственной атакой.");
            WindowDuration = cfg.Bind("General", "ParryWindow", 0.30f,
                new ConfigDescription(
                    "Parry window length in seconds. Counted from the hit frame of your attack "
                    + "(and from the start of the swing when ParryOnWindup is on).\n"
                    + "Длительность окна парирования в секундах. Отсчитывается от кадра удара "
                    + "(и от начала замаха, если включено ParryOnWindup).",
                    new AcceptableValueRange<float>(0.05f, 1.5f)));
            ParryOnWindup = cfg.Bind("General", "ParryOnWindup", true,
                "Open the parry window already during the wind-up, not only on the hit frame. "
                + "Turn off for strict strike-for-strike parrying.\n"
                + "Открывать окно парирования уже на замахе, а не только в момент удара. "
                + "Выключите для строгого парирования «удар в удар».");
            // IsParryCandidate rejects hits flagged as ranged. With this off, ranged hits must
            // still be blockable to be parried.
            OnlyMelee = cfg.Bind("General", "OnlyMelee", true,
                "Only melee hits can be parried. Arrows and projectiles cannot.\n"
                + "Парировать можно только ближние атаки. Стрелы и снаряды парировать нельзя.");
            OneParryPerSwing = cfg.Bind("General", "OneParryPerSwing", true,
                "A single swing can parry only one enemy hit.\n"
                + "Одна ваша атака может парировать только один удар врага.");
            AllowBowParry = cfg.Bind("General", "AllowBowParry", false,
                "Allow parrying while drawing a bow or crossbow.\n"
                + "Разрешить парирование во время выстрела из лука или арбалета.");

            StaminaCost = cfg.Bind("Balance", "StaminaCost", 10f,
                new ConfigDescription(
                    "Stamina spent per successful parry. 0 means free.\n"
                    + "Сколько выносливости тратится за успешное парирование. 0 — бесплатно.",
                    new AcceptableValueRange<float>(0f, 100f)));
            StaggerAttacker = cfg.Bind("Balance", "StaggerAttacker", true,
                "Stagger the attacker on a successful parry.\n"
                + "Оглушать врага при успешном парировании.");
            DeflectAttacker = cfg.Bind("Balance", "DeflectAttacker", true,
                "Knock the attacker back on a successful parry.\n"
                + "Отбрасывать врага назад при успешном парировании.");
            DeflectForceMultiplier = cfg.Bind("Balance", "DeflectForceMultiplier", 1f,
                new ConfigDescription(
                    "Multiplier for the knockback force applied to the attacker.\n"
                    + "Множитель силы отбрасывания врага при парировании.",
                    new AcceptableValueRange<float>(0f, 5f)));
            RaiseBlockingSkill = cfg.Bind("Balance", "RaiseBlockingSkill", true,
                "Raise the Blocking skill on a successful parry.\n"
                + "Повышать навык «Блокирование» при успешном парировании.");
            // A value of 0 skips the adrenaline call entirely.
            AdrenalineGain = cfg.Bind("Balance", "AdrenalineGain", 5f,
                new ConfigDescription(
                    "Adrenaline granted per successful parry.\n"
                    + "Сколько адреналина даётся за успешное парирование.",
                    new AcceptableValueRange<float>(0f, 50f)));
            DurabilityLoss = cfg.Bind("Balance", "DurabilityLoss", true,
                "Spend weapon durability on a successful parry.\n"
                + "Тратить прочность оружия при успешном парировании.");

            ShowDamageText = cfg.Bind("Visual", "ShowDamageText", true,
                "Show the floating \"Blocked\" number on a parry.\n"
                + "Показывать всплывающий текст «Заблокировано» при парировании.");
            FreezeFrame = cfg.Bind("Visual", "FreezeFrame", true,
                "Brief hit-stop on a parry for impact.\n"
                + "Короткая заморозка анимации в момент парирования (эффект «звон клинков»).");

            DebugLog = cfg.Bind("Debug", "DebugLog", false,
                "Verbose parry logging to the BepInEx console.\n"
                + "Подробный лог парирований в консоль BepInEx.");
        }
    }
}
