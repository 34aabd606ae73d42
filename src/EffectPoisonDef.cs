/*
 * Poison effect definition holding damage, a speed reduction, a wait time, a duration and an
 * effect prefab. It only stores these values, which come from the inspector or from JSON through
 * the fields marked JsonProperty.
 */
using UnityEngine;

using FullInspector;


using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class EffectPoisonDef : EffectBaseDef
{
    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_damage;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_speedReduction;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_waitTime;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_duration;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private GameObject m_effectPrefab;

    public EffectPoisonDef()
        : base()
    {

    }

    /// <summary>
    /// Overrides the base's null so callers holding an EffectBaseDef can get the poison prefab
    /// without casting.
    /// </summary>
    public override GameObject EffectPrefab
    {
        get
        {
            return m_effectPrefab;
        }
    }

    // Properties
    public float Damage
    {
        get
        {
            return m_damage;
        }
    }

    public float SpeedReduction
    {
        get
        {
            return m_speedReduction;
        }
    }

    public float WaitTime
    {
        get
        {
            return m_waitTime;
        }
    }

    public float Duration
    {
        get
        {
            return m_duration;
        }
    }
}
