/*
 * Skill data asset holding text, a base value and cost, a currency, level and skill prerequisites,
 * an effect prefab and a list of upgrades. The level methods treat level 0 as not owned and level
 * 1 as the base skill, and each later level adds one upgrade, so MaxLevel is the upgrade count
 * plus one. Cost and value for a level are offset by one index: GetCost(1) and GetValue(2) both
 * read upgrade 0.
 */
using UnityEngine;

using FullInspector;

using System;
using System.Collections.Generic;

using Newtonsoft.Json;

[Serializable]
public class SkillDef : BaseScriptableObject
{
    public enum EValueType
    {
        Generic,
        Percentage,
        Damage,
        Health,
        Mana,
    }

    [ShowInInspector] 
    [SerializeField]
    protected string m_id;

    [ShowInInspector] 
    [SerializeField]
    protected string m_name;

    [ShowInInspector] 
    [SerializeField]
    protected string m_description;

    [ShowInInspector] 
    [SerializeField]
    protected string m_valueText;

    [ShowInInspector] 
    [SerializeField]
    protected float m_value;

    [ShowInInspector] 
    [SerializeField]
    protected int m_cost;

    [ShowInInspector] 
    [SerializeField]
    protected EValueType m_valueType;

    [ShowInInspector] 
    [SerializeField]
    protected ECurrencyType m_currencyType;

    /// <summary>
    /// Entry i holds the value that GetValue returns for level i + 2 and the cost that GetCost
    /// returns for level i + 1.
    /// </summary>
    [ShowInInspector] 
    [SerializeField]
    protected List<Upgrade> m_upgrades;

    [ShowInInspector] 
    [SerializeField]
    protected int m_levelRequired;

    [ShowInInspector]
    [SerializeField]
    protected List<SkillRequired> m_requiredSkills;

    [ShowInInspector]
    [SerializeField]
    protected GameObject m_effect;

    [ShowInInspector]
    [SerializeField]
    protected bool m_showValue = true;

    /// <summary>
    /// One upgrade step with the value it grants and its cost, serialized by Json.NET with only its
    /// marked fields.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Upgrade
    {
        [SerializeField]
        [JsonProperty]
        [ShowInInspector] 
        private float m_value;

        [SerializeField]
        [JsonProperty]
        [ShowInInspector]
        private int m_cost;

        public Upgrade()
        {

        }

        // Properties
        public float Value
        {
            get
            {
                return m_value;
            }
        }

        public int Cost
        {
            get
            {
                return m_cost;
            }
        }
    } // end Upgrade

    /// <summary>
    /// Prerequisite entry pairing another skill's id with a level.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SkillRequired
    {
        [SerializeField]
        [JsonProperty]
        [ShowInInspector] 
        private string m_id;

        [SerializeField]
        [JsonProperty]
        [ShowInInspector]
        private int m_level;

        public SkillRequired()
        {

        }

        // Properties

        public string ID
        {
            get
            {
                return m_id;
            }
        }

        public int Level
        {
            get
            {
                return m_level;
            }
        }
    } // end SkillRequired

    /// <summary>
    /// Level 0 gives the base cost; any other level reads upgrade level - 1, clamped to the last
    /// upgrade. With 3 upgrades, level 2 reads upgrades[1] and levels 3 and above read upgrades[2].
    /// With no upgrades, every level gives the base cost.
    /// </summary>
    public virtual int GetCost(int level)
    {
        // it is the initial level
        if (level == 0)
            return m_cost;
        
        if (m_upgrades != null && m_upgrades.Count > 0)
        {
            // check if the skill is already at max level, return cost anyway
            if ((level-1) < m_upgrades.Count)
            {   
                return m_upgrades[level-1].Cost;
            }
            return m_upgrades[m_upgrades.Count - 1].Cost;
        }

        return m_cost;
    }

    /// <summary>
    /// Level 0 gives 0 and level 1 gives the base value; higher levels read upgrade level - 2,
    /// clamped to the last one. With 2 upgrades, level 2 reads upgrades[0] and levels 3 and 5 both
    /// read upgrades[1]. With no upgrades, levels above 1 give 0.
    /// </summary>
    public float GetValue(int level)
    {
        // it is the initial level
        if (level == 0)
        {
            return 0;
        }
        else if (level == 1)
        {
            return m_value;
        }

        if (m_upgrades != null && m_upgrades.Count > 0)
        {   
            // check if the skill is already at max level, return value anyway
            if ((level-2) < m_upgrades.Count)
            {
                // since the level is incremented, the value is the (level - 1) - 1 => level - 2
                return m_upgrades[level-2].Value;
            }
            return m_upgrades[m_upgrades.Count - 1].Value;
        }

        return 0;
    }

    /// <summary>
    /// With an upgrade list, this is true once level exceeds its count, which is the same as
    /// reaching MaxLevel: 3 upgrades give MaxLevel 4, and IsMaxValue(4) is true. With no list, only
    /// levels above 1 count as max.
    /// </summary>
    public bool IsMaxValue(int level)
    {
        if (m_upgrades != null)
        {
            if (level > m_upgrades.Count)
                return true;
        }
        else if (level > 1)
            return true;

        return false;
    }

    public string ID
    {
        get
        {
            return m_id;
        }
    }

    public string SkillName
    {
        get
        {
            return m_name;
        }
    }

    public ECurrencyType CurrencyType
    {
        get
        {
            return m_currencyType;
        }
    }

    public int LevelRequired
    {
        get
        {
            return m_levelRequired;
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    public List<SkillRequired> GetRequiredSkills()
    {
        return m_requiredSkills;
    }
    
    public GameObject Effect
    {
        get
        {
            return m_effect;
        }
    }

    public string ValueText
    {
        get
        {
            return m_valueText;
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
    /// Only the Percentage value type counts; Generic, Damage, Health and Mana all give false.
    /// </summary>
    public bool IsValuePercentage
    {
        get
        {
            return m_valueType == EValueType.Percentage;
        }
    }

    public bool IsShowValue
    {
        get
        {
            return m_showValue;
        }
    }

    public int MaxLevel
    {
        get
        {
            // The base level plus one per upgrade; 1 when no list is assigned.
            if (m_upgrades != null)
                return m_upgrades.Count + 1;

            return 1;
        }
    }

    /// <summary>
    /// Base skills return false; a subclass can override this to mark itself as a spell.
    /// </summary>
    public virtual bool IsSpell()
    {
        return false;
    }

    public EValueType ValueType
    {
        get
        {
            return m_valueType;
        }
    }
}
