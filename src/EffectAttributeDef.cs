/*
 * Effect definition that carries a numeric value and a flag for whether it is a percentage. It
 * reports itself as an attribute effect and is the only effect class whose value
 * WeaponDef.GetEffectValue returns.
 */
using UnityEngine;

using FullInspector;


using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class EffectAttributeDef : EffectBaseDef
{
    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private float m_value;

    [SerializeField]
    [JsonProperty]
    [ShowInInspector]
    private bool m_isPercentage;

    public EffectAttributeDef()
        : base()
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

    public bool IsPercentage
    {
        get
        {
            return m_isPercentage;
        }
    }

    public override bool IsAttributeEffect
    {
        get
        {
            return true;
        }
    }
}
