/*
 * Holds a skill's spell data as read-only values, saved by Unity and by Json.NET and shown in the
 * inspector.
 */
using UnityEngine;
using FullInspector;
using Newtonsoft.Json;

/// <summary>
/// Opt-in means Json.NET writes only members marked JsonProperty, so a new field needs that
/// attribute to be saved.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class SkillSpellDef : SkillDef {
		
		public SkillSpellDef ():base() {
		}
		
		[SerializeField][JsonProperty][ShowInInspector]
		private float m_cooldown;
		[ShowInInspector][SerializeField][JsonProperty]
		private float m_manaCost;
		[JsonProperty][SerializeField][ShowInInspector]
		private string m_slotSpriteName;
	
		[ShowInInspector][SerializeField][JsonProperty]
		private GameObject m_particlePrefab;
		[ShowInInspector][SerializeField][JsonProperty]
		private GameObject m_marker;

		/// <summary>
		/// Always answers true, marking this definition as a spell.
		/// </summary>
		public override bool IsSpell() {
				return true;
		}

		public float Cooldown {
				get {
						return m_cooldown;
				}
    	}

		public float ManaCost {
				get {
						return m_manaCost;
				}
    	}
		
		public string SlotSpriteName {
				get {
						return m_slotSpriteName;
				}
		}
		
		public GameObject ParticlePrefab {
				get {
						return m_particlePrefab;
				}
    	}

		public GameObject SpellMarker {
				get {
						return m_marker;
				}
    	}
}
