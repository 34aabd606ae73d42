// Stand-in for the Unity engine (the host program, not rebuilt): meshes, skinned renderers,
// animations, text assets, Resources (files under Assets/Resources/ in the working folder) and
// JsonUtility (Json.NET underneath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
	}

	/// <summary>Both arrays are copied on get and on set, as Unity does.</summary>
	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private BoneWeight[] m_boneWeights = new BoneWeight[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		public BoneWeight[] boneWeights
		{
			get { return (BoneWeight[])m_boneWeights.Clone(); }
			set { m_boneWeights = (BoneWeight[])value.Clone(); }
		}
	}

	public class SkinnedMeshRenderer : Component
	{
		public Mesh sharedMesh { get; set; }

		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public string name;
		public float length;
	}

	/// <summary>A clip counts as playing from Play until its length has passed.</summary>
	public class Animation : Behaviour
	{
		[SerializeField]
		private List<AnimationState> m_states = new List<AnimationState>();
		private AnimationState m_playing;
		private float m_startTime;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.Add(new AnimationState { name = newName, length = clip.length });
		}

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public bool Play(string animation)
		{
			m_playing = this[animation];
			m_startTime = Time.time;
			return m_playing != null;
		}

		public void Stop()
		{
			m_playing = null;
		}

		public bool IsPlaying(string name)
		{
			return m_playing != null && m_playing.name == name && Time.time - m_startTime < m_playing.length;
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	/// <summary>Loads the files under Assets/Resources/ as text assets, found by path without extension.</summary>
	public static class Resources
	{
		private const string Root = "Assets/Resources";

		public static Object Load(string path)
		{
			string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
					return Asset(file);
			}
			return null;
		}

		/// <summary>The assets of a folder, or the one asset that the path names.</summary>
		public static Object[] LoadAll(string path)
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
			{
				Object asset = Load(path);
				return asset != null ? new[] { asset } : new Object[0];
			}
			string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			return Array.ConvertAll(files, Asset);
		}

		private static Object Asset(string file)
		{
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}

	/// <summary>Restores serialized fields (public, or [SerializeField]) with Json.NET, replacing the
	/// lists and arrays the JSON holds; lists of an abstract type take "$type" names.</summary>
	public static class JsonUtility
	{
		private class SerializedFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type type = objectType; type != null && type != typeof(Object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute), false) : field.IsDefined(typeof(SerializeField), true))
							members.Add(field);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				property.Ignored = false;
				return property;
			}
		}

		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new SerializedFieldsResolver(),
			TypeNameHandling = TypeNameHandling.Auto,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
		}
	}
}
