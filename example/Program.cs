// The host's part, and no more: loads the plug-in as the mod loader and the engine would, plays one
// short fight on the stand-ins in stubs/, and unloads it.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;

// Single throws unless exactly one type in the plug-in's assembly carries BepInPlugin, so the
// plug-in class is found without naming it.
Type pluginType = typeof(ParryStrike.Plugin).Assembly.GetTypes().Single(t => t.IsDefined(typeof(BepInPlugin)));
// The BaseUnityPlugin constructor reads that attribute to make the Logger and the Config, so the
// instance must exist before Awake runs.
var plugin = (BaseUnityPlugin)Activator.CreateInstance(pluginType);
// Awake is non-public, so it is called by reflection, as the engine would call it.
pluginType.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

// DamageText.instance is static and would be null without this, so it is set before any hit is
// sent.
DamageText.instance = new DamageText();
var sword = new ItemDrop.ItemData { m_durability = 100f };
sword.m_shared.m_skillType = Skills.SkillType.Swords;
sword.m_shared.m_useDurability = true;
sword.m_shared.m_useDurabilityDrain = 1f;
var player = new Player { name = "Player", m_rightItem = sword };
player.transform.forward = new Vector3(0f, 0f, 1f);
Player.m_localPlayer = player;
var enemy = new Character { name = "Brute" };
enemy.transform.position = new Vector3(0f, 0f, 2f);

void Show(string step) => Console.WriteLine($"{step}: player health {player.m_health:0}, stamina {player.m_stamina:0};"
    + $" enemy health {enemy.m_health:0}, push {enemy.m_push}, staggered {enemy.IsStaggering()}");
HitData EnemyHit() => new HitData
{
    m_damage = 30f, m_attacker = enemy, m_blockable = true, m_hitType = HitData.HitType.EnemyHit,
    m_dir = new Vector3(0f, 0f, -1f), m_point = new Vector3(0f, 1f, 0.5f),
};

// Time.time is a plain static field that only this script moves: the hit frame comes 0.3 s after
// the swing, the first enemy hit 0.1 s after the hit frame, and the second 0.7 s after it, past
// the 0.30 s default window.
Time.time = 10f;
player.StartAttack(enemy, false);
Show("The player swings at the enemy");
Time.time = 10.3f;
player.OnAttackTrigger();
Show("The swing's hit frame");
Time.time = 10.4f;
player.Damage(EnemyHit());
Show("The enemy hits inside the window");
Time.time = 11f;
player.Damage(EnemyHit());
Show("The enemy hits after the window");

// OnDestroy is the unload step, called by reflection like Awake; LoadTests checks that it removes
// the plug-in's Harmony patches.
pluginType.GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
