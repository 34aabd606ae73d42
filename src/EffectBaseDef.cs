/*
 * Abstract base for effect definitions. It stores the effect type and gives default answers that
 * subclasses override: no prefab and not an attribute effect. OptIn JSON serialization writes only
 * the members marked JsonProperty.
 */
using UnityEngine;

using FullInspector;

using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public abstract class EffectBaseDef
{
    public enum EType
    {
        CriticalDamage,
        CriticalChance,
        Health,
        Mana,
        DamageReduction,
        DamageDeflection,
        SpellDamage,
        Poison,
        Freeze
    }

    [JsonProperty]
    [ShowInInspector] 
    [SerializeField]
    private EType m_type;

    protected EffectBaseDef()
    {

    }

    // Properties
    public EType EffectType
    {
        get
        {
            return m_type;
        }
    }

    public virtual GameObject EffectPrefab
    {
        get
        {
            return null;
        }
    }

    public virtual bool IsAttributeEffect
    {
        get
        {
            return false;
        }
    }
}
