/*
 * Freeze effect definition holding damage, a duration, an end particle time and its own effect
 * prefab. It exposes the prefab through the overridden EffectPrefab, so callers that hold only the
 * base type can get it.
 */
using UnityEngine;

using FullInspector;


using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class EffectFreezeDef : EffectBaseDef
{
    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_damage;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_duration;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_endParticleTime;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private GameObject m_effectPrefab;

    public EffectFreezeDef()
        : base()
    {

    }

    /// <summary>
    /// Overrides the base's null so a freeze effect reports its configured prefab.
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

    public float Duration
    {
        get
        {
            return m_duration;
        }
    }

    public float EndParticleTime
    {
        get
        {
            return m_endParticleTime;
        }
    }
}
