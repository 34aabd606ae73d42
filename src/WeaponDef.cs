/*
 * Weapon data asset holding a name, a description, a damage range, a price, a currency, a required
 * level, a prefab, a list of effects and a list of upgrades. Each upgrade carries its own damage
 * range, cost and effects. The index getters return null when the list is unset or the index is
 * past its end, and the effect lookups scan for the first entry of a given type. MaxLevel counts
 * the base weapon plus one level per upgrade.
 */
using UnityEngine;

using FullInspector;

using System;
using System.Collections.Generic;

using Newtonsoft.Json;

#region WeaponDef
[Serializable]
public class WeaponDef : BaseScriptableObject
{
    [SerializeField]
    [ShowInInspector]
    private string m_id;

    [ShowInInspector]
    [SerializeField]
    private string m_name;

    [SerializeField]
    [ShowInInspector]
    private string m_description;

    [SerializeField]
    [ShowInInspector]
    private int m_minDamage;

    [ShowInInspector]
    [SerializeField]
    private int m_maxDamage;

    [ShowInInspector]
    [SerializeField]
    private int m_cost;

    [ShowInInspector]
    [SerializeField]
    private ECurrencyType m_currencyType;

    [ShowInInspector]
    [SerializeField]
    private int m_levelRequired;

    [SerializeField]
    [ShowInInspector]
    private GameObject m_weaponPrefab;

    /// <summary>
    /// Effects of mixed classes, such as attribute, poison or freeze; only attribute entries carry
    /// a value that GetEffectValue returns.
    /// </summary>
    [ShowInInspector]
    [SerializeField]
    private List<EffectBaseDef> m_effects;

    [ShowInInspector]
    [SerializeField]
    private List<UpgradeDef> m_upgrades;

    #region UpgradeDef
    /// <summary>
    /// One upgrade step's damage range, cost and effects, serialized by Json.NET with only its
    /// marked fields.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UpgradeDef
    {
        [SerializeField]
        [JsonProperty]
        [ShowInInspector] 
        private int m_minDamage;

        [ShowInInspector]
        [SerializeField]
        [JsonProperty]
        private int m_maxDamage;

        [ShowInInspector]
        [SerializeField]
        [JsonProperty]
        private int m_cost;

        [JsonProperty]
        [SerializeField]
        [ShowInInspector]
        private List<EffectBaseDef> m_effects;

        public UpgradeDef()
        {

        }

        /// <summary>
        /// Returns null for an unset list or an index at or past Count: with 2 effects, index 2
        /// gives null.
        /// </summary>
        public EffectBaseDef GetEffect(int index)
        {
            if (m_effects != null && index < m_effects.Count)
                return m_effects[index];

            return null;
        }

        /// <summary>
        /// Returns the value of the first attribute effect of the given type; matching entries of
        /// another class are skipped, and 0 is returned when nothing fits.
        /// </summary>
        public float GetEffectValue(EffectBaseDef.EType effectType)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                if (m_effects[i].EffectType == effectType)
                {
                    EffectAttributeDef def = m_effects[i] as EffectAttributeDef;
                    if (def != null)
                        return def.Value;
                }
            }

            return 0.0f;
        }
        
        // Properties
        public int MinimumDamage
        {
            get
            {
                return m_minDamage;
            }
        }

        public int MaximumDamage
        {
            get
            {
                return m_maxDamage;
            }
        }

        public int Cost
        {
            get
            {
                return m_cost;
            }
        }
    } // === End class upgrade ===
#endregion

    // === Methods ===
    public EffectBaseDef GetEffect(int index)
    {
        if (m_effects != null && index < m_effects.Count)
            return m_effects[index];

        return null;
    }

    /// <summary>
    /// Same null-on-miss rule as GetEffect; index 0 is the first upgrade.
    /// </summary>
    public UpgradeDef GetUpgradeDef(int index)
    {
        if (m_upgrades != null && index < m_upgrades.Count)
            return m_upgrades[index];

        return null;
    }

    /// <summary>
    /// True if any effect has the type, whatever its class, so it can be true while GetEffectValue
    /// returns 0 for a poison or freeze entry of that type.
    /// </summary>
    public bool HasEffect(EffectBaseDef.EType effectType)
    {
        for (int i = 0; i < m_effects.Count; ++i)
        {
            if (m_effects[i].EffectType == effectType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The first matching attribute effect wins: with two Health attribute effects valued 5 and 8,
    /// the result is 5.
    /// </summary>
    public float GetEffectValue(EffectBaseDef.EType effectType)
    {
        for (int i = 0; i < m_effects.Count; ++i)
        {
            if (m_effects[i].EffectType == effectType)
            {
                EffectAttributeDef def = m_effects[i] as EffectAttributeDef;
                if (def != null)
                    return def.Value;
            }
        }

        return 0.0f;
    }

    // Properties
    public int EffectsCount
    {
        // Gives zero instead of failing when no list is assigned.
        get
        {
            if (m_effects != null)
                return m_effects.Count;
            return 0;
        }
    }

    public int UpgradesCount
    {
        get
        {
            if (m_upgrades != null)
                return m_upgrades.Count;

            return 0;
        }
    }

    public int MaxLevel
    {
        get
        {
            // One level for the base weapon plus one per upgrade: 3 upgrades give MaxLevel 4, and
            // an unset list gives 1.
            if (m_upgrades != null)
                return m_upgrades.Count + 1;

            return 1;
        }
    }

    public string ID
    {
        get
        {
            return m_id;
        }
    }

    public string WeaponName
    {
        get
        {
            return m_name;
        }
    }

    public string Description
    {
        get
        {
            return m_description;
        }
    }

    /// <summary>
    /// The base weapon's damage range; each UpgradeDef carries its own MinimumDamage and
    /// MaximumDamage.
    /// </summary>
    public int MinimumDamage
    {
        get
        {
            return m_minDamage;
        }
    }

    public int MaximumDamage
    {
        get
        {
            return m_maxDamage;
        }
    }

    public int Cost
    {
        get
        {
            return m_cost;
        }
    }

    public ECurrencyType CurrencyType
    {
        get
        {
            return m_currencyType;
        }
    }

    public GameObject WeaponPrefab
    {
        get
        {
            return m_weaponPrefab;
        }
    }

    public int LevelRequired
    {
        get
        {
            return m_levelRequired;
        }
    }
}
#endregion
