/*
 * Checks the game's data assets and editor tools: weapon, skill and level assets loaded from JSON
 * answer lookups by index, effect type and level; effect definitions round-trip through Json.NET
 * with only their own properties; a flag-driven bone-weight editor edits, reports on and clears a
 * skinned mesh; and debug-only objects go when their scene root wakes. The asset tests need no
 * scene, while the last two clear the engine first and run frames themselves.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RENNOTIA.Debugging;
using UnityEngine;
using Xunit;

public class DataTests
{
	static T Load<T>(string json) where T : ScriptableObject, new()
	{
		T asset = ScriptableObject.CreateInstance<T>();
		// Fields absent from the JSON keep what CreateInstance gave them, which the {} asset below
		// relies on.
		JsonUtility.FromJsonOverwrite(json, asset);
		return asset;
	}

	[Fact]
	public void WeaponAssetAnswersEffectsAndUpgrades()
	{
		// The $type entries name the concrete effect classes, so one list holds both an attribute
		// effect and a poison effect.
		WeaponDef weapon = Load<WeaponDef>("""
			{"m_id":"sword","m_minDamage":2,
			 "m_effects":[{"$type":"EffectAttributeDef, Game","m_type":0,"m_value":1.5,"m_isPercentage":true},
			              {"$type":"EffectPoisonDef, Game","m_type":7,"m_damage":3}],
			 "m_upgrades":[{"m_minDamage":3,"m_effects":[{"$type":"EffectAttributeDef, Game","m_type":2,"m_value":10}]},
			               {"m_minDamage":4,"m_effects":[{"$type":"EffectPoisonDef, Game","m_type":2}]}]}
			""");

		Assert.True(weapon.HasEffect(EffectBaseDef.EType.Poison));
		Assert.False(weapon.HasEffect(EffectBaseDef.EType.Freeze));
		Assert.Equal(3, ((EffectPoisonDef)weapon.GetEffect(1)).Damage);
		// Index 2 is past the two effects and gives null; GetUpgradeDef(2) below does the same.
		Assert.Null(weapon.GetEffect(2));
		Assert.Equal(1.5f, weapon.GetEffectValue(EffectBaseDef.EType.CriticalDamage));
		// Poison is present but gives 0: only the attribute entry carries an m_value.
		Assert.Equal(0f, weapon.GetEffectValue(EffectBaseDef.EType.Poison));
		Assert.Equal(0f, weapon.GetEffectValue(EffectBaseDef.EType.Mana));
		Assert.Equal(10f, weapon.GetUpgradeDef(0).GetEffectValue(EffectBaseDef.EType.Health));
		// Upgrade 1's only effect is a poison definition with type 2, which is Health as the
		// attribute test below shows, yet it gives 0.
		Assert.Equal(0f, weapon.GetUpgradeDef(1).GetEffectValue(EffectBaseDef.EType.Health));
		Assert.Null(weapon.GetUpgradeDef(1).GetEffect(1));
		Assert.Equal(4, weapon.GetUpgradeDef(1).MinimumDamage);
		Assert.Null(weapon.GetUpgradeDef(2));
		// The base level plus each upgrade: 1 + 2 = 3, and 1 for the empty asset.
		Assert.Equal(3, weapon.MaxLevel);
		Assert.Equal(2, weapon.UpgradesCount);

		WeaponDef plain = Load<WeaponDef>("{}");
		Assert.Equal(1, plain.MaxLevel);
		Assert.Equal(0, plain.UpgradesCount);
		Assert.Null(plain.GetEffect(0));
	}

	[Fact]
	public void EffectDataKeepsOnlyItsJsonProperties()
	{
		EffectFreezeDef freeze = JsonConvert.DeserializeObject<EffectFreezeDef>(
			"""{"m_type":8,"m_damage":4,"m_duration":2.5,"m_endParticleTime":2}""");
		JObject written = JObject.Parse(JsonConvert.SerializeObject(freeze));
		// Ordinal ordering keeps the expected list independent of culture; m_effectPrefab is
		// written although the input lacked it.
		Assert.Equal(new[] { "m_damage", "m_duration", "m_effectPrefab", "m_endParticleTime", "m_type" },
			written.Properties().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
		EffectFreezeDef back = JsonConvert.DeserializeObject<EffectFreezeDef>(written.ToString());
		Assert.Equal(EffectBaseDef.EType.Freeze, back.EffectType);
		Assert.Equal((4f, 2.5f, 2f), (back.Damage, back.Duration, back.EndParticleTime));

		EffectAttributeDef attribute = JsonConvert.DeserializeObject<EffectAttributeDef>(
			"""{"m_type":2,"m_value":7,"m_isPercentage":true}""");
		written = JObject.Parse(JsonConvert.SerializeObject(attribute));
		// Three properties, the same three the input gave.
		Assert.Equal(3, written.Count);
		EffectAttributeDef copy = JsonConvert.DeserializeObject<EffectAttributeDef>(written.ToString());
		Assert.Equal((EffectBaseDef.EType.Health, 7f, true), (copy.EffectType, copy.Value, copy.IsPercentage));
	}

	[Fact]
	public void SkillAssetGivesCostValueAndMaxByLevel()
	{
		SkillDef skill = Load<SkillDef>("""
			{"m_value":5,"m_cost":10,"m_upgrades":[{"m_value":7,"m_cost":20},{"m_value":9,"m_cost":30}]}
			""");
		// Cost and value are offset by one level: level 0 costs the base 10, while level 1 has the
		// base value 5; past the last upgrade both keep the last upgrade's 30 and 9.
		Assert.Equal(new[] { 10, 20, 30, 30 }, new[] { 0, 1, 2, 5 }.Select(skill.GetCost));
		Assert.Equal(new[] { 0f, 5f, 7f, 9f, 9f }, new[] { 0, 1, 2, 3, 9 }.Select(skill.GetValue));
		Assert.False(skill.IsMaxValue(2));
		// Level 3, equal to MaxLevel, is the maximum; level 2 is not.
		Assert.True(skill.IsMaxValue(3));
		Assert.Equal(3, skill.MaxLevel);
		Assert.False(skill.IsSpell());

		SkillDef single = Load<SkillDef>("""{"m_value":5,"m_cost":10}""");
		// With no upgrades the cost stays 10 at any level, while the value past level 1 is 0,
		// unlike the upgraded asset, which keeps its last value.
		Assert.Equal(10, single.GetCost(3));
		Assert.Equal(0f, single.GetValue(2));
		// Here level 1, the MaxLevel, is not yet the maximum; level 2 is.
		Assert.False(single.IsMaxValue(1));
		Assert.True(single.IsMaxValue(2));
		Assert.Equal(1, single.MaxLevel);
		SkillDef none = Load<SkillDef>("""{"m_value":5,"m_cost":10,"m_upgrades":[]}""");
		// An empty upgrades array gives the same answers as a missing one.
		Assert.Equal((10, 0f), (none.GetCost(1), none.GetValue(2)));

		SkillSpellDef spell = Load<SkillSpellDef>("""
			{"m_id":"fireball","m_value":3,"m_cooldown":4,"m_manaCost":25,"m_slotSpriteName":"slot_fire"}
			""");
		Assert.True(spell.IsSpell());
		// A spell's level 1 value is its base m_value, 3.
		Assert.Equal(("fireball", 3f, 4f, 25f, "slot_fire"),
			(spell.ID, spell.GetValue(1), spell.Cooldown, spell.ManaCost, spell.SlotSpriteName));
	}

	[Fact]
	public void LevelAssetGivesACopyOfItsUnlocksAndDefaultsMultipliers()
	{
		LevelDef level = Load<LevelDef>("""
			{"m_unlockLevels":["l2","l3"],"m_normalReward":100,"m_hardReward":200,"m_bossReward":500,
			 "m_bossTimeToSpawn":30,"m_hardTimeSpawnMultiplier":1.5}
			""");
		string[] unlocks = level.GetUnlockLevels();
		unlocks[0] = "changed";
		// Writing into the returned array leaves the asset's list unchanged, so each call hands
		// out a copy.
		Assert.Equal(new[] { "l2", "l3" }, level.GetUnlockLevels());
		// Multipliers absent from the JSON come back as 1; the hard one given as 1.5 is kept.
		Assert.Equal((1f, 1f, 1.5f), (level.NormalTotalUnitsMultiplier, level.VeryHardTimeSpawnMultiplier, level.HardTimeSpawnMultiplier));
		Assert.Equal((100, 200, 500, 30f), (level.NormalReward, level.HardReward, level.BossReward, level.GetBossTimeToSpawn()));
	}

	[Fact]
	public void BoneWeightEditorEditsReportsAndClearsTheMesh()
	{
		Engine.Clear();
		// The editor writes to relative Assets/Resources paths, so the test makes that folder
		// inside a fresh temporary folder and works there as the current directory.
		string folder = Directory.CreateTempSubdirectory().FullName;
		string previous = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(Path.Combine(folder, "Assets/Resources"));
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		try
		{
			Directory.SetCurrentDirectory(folder);
			// Console output is captured so the editor's printed log line can be checked.
			Console.SetOut(log);
			GameObject body = new GameObject("Body");
			SkinnedMeshRenderer renderer = body.AddComponent<SkinnedMeshRenderer>();
			Mesh mesh = new Mesh
			{
				vertices = new[] { new Vector3(1, 0, 0), new Vector3(0, 2, 0) },
				boneWeights = new[] { new BoneWeight { boneIndex0 = 2, weight0 = 0.75f, boneIndex1 = 0, weight1 = 0.25f },
					new BoneWeight { boneIndex0 = 0, weight0 = 1 } },
			};
			renderer.sharedMesh = mesh;
			renderer.bones = new[] { new GameObject("Hip").transform, null, new GameObject("Leg").transform };
			NewBehaviourScript editor = body.AddComponent<NewBehaviourScript>();
			editor.skinnedMesh = renderer;

			editor.createControllers = true;
			// One frame acts on the flag: a holder child with one marker per vertex, each at its
			// vertex position and copying that vertex's bone weight.
			Engine.Frame(0.02f);
			Transform holder = body.transform.GetChild(0);
			Assert.Equal("Body (Bones Editor)", holder.name);
			Assert.Equal(2, holder.childCount);
			Transform marker = holder.GetChild(1);
			Assert.Equal("BoneWeight 1", marker.name);
			Assert.Equal(new Vector3(0, 2, 0), marker.position);
			Assert.Equal(1f, marker.GetComponent<BoneWeightController>().weight0);
			BoneWeightController first = holder.GetChild(0).GetComponent<BoneWeightController>();
			// The first marker copies vertex 0's weight: bone 2 first, 0.25 on the second bone.
			Assert.Equal((2, 0.25f), (first.boneIndex0, first.weight1));

			first.weight0 = 0.5f;
			// OnValidate, sent by hand here, writes the marker's edited weight back into the mesh.
			first.gameObject.SendMessage("OnValidate");
			Assert.Equal(0.5f, mesh.boneWeights[0].weight0);

			editor.writeReport = editor.printBoneWeights = editor.updateBones = true;
			Engine.Frame(0.02f);
			string report = File.ReadAllText("Assets/Resources/boneweights.txt");
			Assert.Contains("BoneWeight:1;", report);
			Assert.Contains("weight0:0.5;", report);
			// The null bone at index 1 is skipped, and the others keep their old indices in the
			// report.
			Assert.Equal(new[] { "Bone:0 = Hip;", "Bone:2 = Leg;" }, File.ReadAllLines("Assets/Resources/bones.txt"));
			Assert.Contains("Bone 0 = 2", log.ToString());
			Assert.Equal(new[] { "Hip", "Leg" }, renderer.bones.Select(b => b.name));
			// With the null removed, Leg moves from index 2 to 1 and Hip stays 0, so vertex 0's
			// weights are renumbered to match.
			Assert.Equal((1, 0), (mesh.boneWeights[0].boneIndex0, mesh.boneWeights[0].boneIndex1));

			editor.deleteAllBoneWeights = true;
			Engine.Frame(0.02f);
			// Every weight is cleared to the default BoneWeight.
			Assert.All(mesh.boneWeights, w => Assert.Equal(new BoneWeight(), w));
			// Each flag is reset once it has been acted on.
			Assert.False(editor.createControllers || editor.writeReport || editor.printBoneWeights || editor.updateBones || editor.deleteAllBoneWeights);
		}
		finally
		{
			// Restored before the delete, so the temporary folder is no longer the working
			// directory when it goes.
			Console.SetOut(console);
			Directory.SetCurrentDirectory(previous);
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void DebugObjectsAreDestroyed()
	{
		Engine.Clear();
		// A scene root that wakes its children in order: the debug panel destroys itself first.
		GameObject root = new GameObject("root");
		// The root stays inactive while children are added, so activating it wakes them together,
		// in child order.
		root.SetActive(false);
		GameObject debugOnly = new GameObject("debug");
		debugOnly.transform.parent = root.transform;
		debugOnly.AddComponent<Debug_DestroyInRelease>();
		GameObject holder = new GameObject("enabler");
		holder.transform.parent = root.transform;
		DebugObjectEnabler enabler = holder.AddComponent<DebugObjectEnabler>();
		GameObject a = new GameObject("a"), b = new GameObject("b");
		// Both listed objects are expected destroyed when the enabler wakes.
		Engine.SetField(enabler, "m_objects", new[] { a, b });
		root.SetActive(true);
		Assert.False(debugOnly.activeSelf);
		// debugOnly is still a live reference; the overloaded == counts a destroyed object as
		// null.
		Assert.True(debugOnly == null);
		Assert.True(a == null && b == null);   // the sibling after the destroyed panel woke too
		// The enabler's own object survives.
		Assert.False(holder == null);
	}
}
