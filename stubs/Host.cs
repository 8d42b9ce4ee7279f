// Stand-in for the host game's own types: plain public state that the host's side sets, and only
// the members that src/ calls. It plays no game: a hit takes its total damage from health and
// leaves its push, and the effect, text and status calls only keep what they were given.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public float m_health = 100f;
    public bool m_owner = true;
    public bool m_staggering;
    public bool m_dodging;
    public bool m_blocking;
    public bool m_staggerWhenBlocked = true;
    public Vector3 m_push;
    public Vector3 m_staggerDirection;
    private readonly SEMan m_seman = new SEMan();

    public bool IsOwner() => m_owner;
    public bool IsDead() => m_health <= 0f;
    public bool IsPlayer() => this is Player;
    public bool IsStaggering() => m_staggering;
    public bool InDodge() => m_dodging;
    public bool IsBlocking() => m_blocking;
    public ZDOID GetZDOID() => new ZDOID();
    public SEMan GetSEMan() => m_seman;

    /// <summary>
    /// Runs RPC_Damage as the game's RPC does on the owner.
    /// </summary>
    public void Damage(HitData hit) => RPC_Damage(0L, hit);

    // Not inlined, so that the Harmony patches on these methods run on every call.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RPC_Damage(long sender, HitData hit)
    {
        m_health -= hit.GetTotalDamage();
        m_push = hit.m_dir * hit.m_pushForce;
    }

    public void Stagger(Vector3 forceDirection)
    {
        m_staggering = true;
        m_staggerDirection = forceDirection;
    }
}

public class Humanoid : Character
{
    public bool m_inAttack;
    public ItemDrop.ItemData m_rightItem;
    public ItemDrop.ItemData m_leftItem;
    public EffectList m_perfectBlockEffect = new EffectList();
    public float m_freezeFrame;

    public ItemDrop.ItemData LeftItem => m_leftItem;
    public ItemDrop.ItemData GetCurrentWeapon() => m_rightItem;
    public bool InAttack() => m_inAttack;
    public void FreezeFrame(float duration) => m_freezeFrame = duration;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool StartAttack(Character target, bool secondaryAttack)
    {
        if (m_inAttack)
            return false;
        m_inAttack = true;
        return true;
    }

    /// <summary>
    /// The hit frame of the running attack.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAttackTrigger() { }
}

public class Player : Humanoid
{
    public static Player m_localPlayer;

    public float m_stamina = 100f;
    public float m_adrenaline;
    public bool m_encumbered;
    public bool m_pvp;
    public readonly Dictionary<Skills.SkillType, float> m_skillLevels = new();
    public readonly Dictionary<Skills.SkillType, float> m_skillRaised = new();

    public bool IsEncumbered() => m_encumbered;
    public bool IsPVPEnabled() => m_pvp;
    public bool HaveStamina(float amount) => m_stamina >= amount;
    public void UseStamina(float amount) => m_stamina -= amount;
    public void AddAdrenaline(float amount) => m_adrenaline += amount;
    public float GetSkillLevel(Skills.SkillType skill) => m_skillLevels.TryGetValue(skill, out float level) ? level : 0f;

    public void RaiseSkill(Skills.SkillType skill, float value)
    {
        m_skillRaised.TryGetValue(skill, out float raised);
        m_skillRaised[skill] = raised + value;
    }
}

public class HitData
{
    public enum HitType { EnemyHit, PlayerHit }

    public float m_damage;
    public Vector3 m_point;
    public Vector3 m_dir;
    public float m_pushForce;
    public bool m_blockable;
    public bool m_ranged;
    public HitType m_hitType;
    public Character m_attacker;

    public Character GetAttacker() => m_attacker;
    public float GetTotalDamage() => m_damage;
}

public class ItemDrop
{
    public class ItemData
    {
        public enum ItemType { OneHandedWeapon, Bow }

        public class SharedData
        {
            public ItemType m_itemType;
            public Skills.SkillType m_skillType;
            public EffectList m_blockEffect = new EffectList();
            public bool m_useDurability;
            public float m_useDurabilityDrain;
            public float m_deflectionForce;
            public StatusEffect m_perfectBlockStatusEffect;
        }

        public SharedData m_shared = new SharedData();
        public float m_durability;
        public int m_worldLevel;

        public float GetDeflectionForce() => m_shared.m_deflectionForce;
    }
}

public class Skills
{
    public enum SkillType { Swords, Blocking, Bows, Crossbows }
}

public class Game
{
    public static float m_durabilityRate = 1f;
}

public struct ZDOID { }

public class StatusEffect : Object { }

public class SEMan
{
    public readonly List<StatusEffect> m_added = new();

    public void AddStatusEffect(StatusEffect statusEffect, bool resetTime, int itemLevel, float skillLevel, int stack)
        => m_added.Add(statusEffect);
}

/// <summary>
/// The renderer's part: keeps where each effect was asked for.
/// </summary>
public class EffectList
{
    public readonly List<Vector3> m_createdAt = new();

    public void Create(Vector3 position, Quaternion rotation, Transform parent, float scale, int variant, ZDOID owner)
        => m_createdAt.Add(position);
}

/// <summary>
/// The UI's part: keeps each text it was asked to show.
/// </summary>
public class DamageText
{
    public enum TextType { Blocked }

    public static DamageText instance;
    public readonly List<(TextType type, float value)> m_shown = new();

    public void ShowText(TextType type, Vector3 position, float value, bool mine) => m_shown.Add((type, value));
}
