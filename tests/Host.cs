using System;
using System.IO;
using System.Reflection;
using BepInEx;
using ParryStrike;
using UnityEngine;
using Xunit;

// The window and Harmony's patches are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ParryStrike.Tests
{
    /// <summary>
    /// Plays the host's part for each test: the loader and engine calls, a local player holding a
    /// sword and an enemy in front of it.
    /// </summary>
    public abstract class Host : IDisposable
    {
        protected const string ConfigPath = "BepInEx/config/" + Plugin.Guid + ".cfg";

        private readonly TextWriter m_console = Console.Out;
        protected readonly StringWriter m_log = new StringWriter();
        private BaseUnityPlugin m_plugin;
        protected readonly ItemDrop.ItemData m_sword = new ItemDrop.ItemData { m_durability = 100f };
        protected readonly Player m_player = new Player { name = "Player" };
        protected readonly Character m_enemy = new Character { name = "Brute" };

        protected Host()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.Delete(ConfigPath);
            Console.SetOut(m_log);
            // Each test is a new process for the one-time parry notice.
            typeof(Plugin).GetField("m_firstParryLogged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            Time.time = 100f;
            DamageText.instance = new DamageText();
            m_sword.m_shared.m_skillType = Skills.SkillType.Swords;
            m_player.m_rightItem = m_sword;
            m_player.transform.forward = new Vector3(0f, 0f, 1f);
            m_enemy.transform.position = new Vector3(0f, 0f, 2f);
            Player.m_localPlayer = m_player;
        }

        protected void Load(string config = null)
        {
            if (config != null)
                File.WriteAllText(ConfigPath, config);
            m_plugin = (BaseUnityPlugin)Activator.CreateInstance(typeof(Plugin));
            Call("Awake");
        }

        protected void Unload()
        {
            Call("OnDestroy");
            m_plugin = null;
        }

        private void Call(string method)
            => typeof(Plugin).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_plugin, null);

        /// <summary>
        /// A new swing (the last one has ended), and its hit frame unless only the wind-up is wanted.
        /// </summary>
        protected void Swing(bool hitFrame = true)
        {
            m_player.m_inAttack = false;
            m_player.StartAttack(m_enemy, false);
            if (hitFrame)
                m_player.OnAttackTrigger();
        }

        protected HitData EnemyHit() => new HitData
        {
            m_damage = 30f, m_attacker = m_enemy, m_blockable = true, m_hitType = HitData.HitType.EnemyHit,
            m_dir = new Vector3(0f, 0f, -1f), m_point = new Vector3(0f, 1f, 0.5f),
        };

        /// <summary>
        /// Sends the hit to the player as the game's RPC does, after the given seconds; true when
        /// it was parried.
        /// </summary>
        protected bool Parried(HitData hit = null, float after = 0.1f)
        {
            Time.time += after;
            float health = m_player.m_health;
            m_player.Damage(hit ?? EnemyHit());
            return m_player.m_health == health;
        }

        public void Dispose()
        {
            if (m_plugin != null)
                Unload();
            Console.SetOut(m_console);
            File.Delete(ConfigPath);
        }
    }
}
