/*
 * Per-level data asset edited in the inspector. It holds scene ids, the levels it unlocks, rewards
 * for each difficulty and boss levels, and per-difficulty multipliers for total units and spawn
 * time. It also holds three pools of unit prefabs, a base unit count and spawn time, and a boss
 * prefab with its spawn delay. It only stores and returns these values and applies no multiplier
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class LevelDef : ScriptableObject
{
	[SerializeField]
    private string m_id;

	[SerializeField]
    private string m_name;

	[SerializeField]
    private string m_sceneId;

	[SerializeField]
	private string m_terrainSceneId;

	/// <summary>
	/// Ids of the levels this one unlocks; GetUnlockLevels hands out a copy rather than this array.
	/// </summary>
	[SerializeField]
    private string[] m_unlockLevels;

	[SerializeField]
    private int m_normalReward;

	[SerializeField]
    private int m_hardReward;
	
	[SerializeField]
    private int m_veryHardReward;
	
	[SerializeField]
	private int m_bossReward;

    /// <summary>
    /// Each multiplier starts at 1.0, so an asset that never sets one keeps that neutral value.
    /// </summary>
    [SerializeField]
    private float m_normalTotalUnitsMultiplier = 1.0f;

    [SerializeField]
    private float m_normalTimeSpawnMultiplier = 1.0f;

    [SerializeField]
    private float m_hardTotalUnitsMultiplier = 1.0f;

    [SerializeField]
    private float m_hardTimeSpawnMultiplier = 1.0f;

    [SerializeField]
    private float m_veryHardTotalUnitsMultiplier = 1.0f;

    [SerializeField]
    private float m_veryHardTimeSpawnMultiplier = 1.0f;

	/// <summary>
	/// Unit prefab pools by tier, exposed as EasyUnits, MediumUnits and HardUnits.
	/// </summary>
	[SerializeField]
	private GameObject[] m_easyUnits;

	[SerializeField]
	private GameObject[] m_mediumUnits;

	[SerializeField]
	private GameObject[] m_hardUnits;

	[SerializeField]
	private int m_totalUnits;

	[SerializeField]
	private float m_spawnTime;

	[SerializeField]
	private GameObject m_bossPrefab;
	
	[SerializeField]
    private float m_bossTimeToSpawn;
	
    /// <summary>
    /// Returns whatever prefab is assigned, or null when none is.
    /// </summary>
    public GameObject GetBossPrefab()
    {
        return m_bossPrefab;
    }
	
	/// <summary>
	/// Copies element by element into a fresh array, so callers can change the result without
	/// altering the asset. m_unlockLevels must be assigned because its Length is read.
	/// </summary>
	public string[] GetUnlockLevels()
	{
		string[] ret = new string[m_unlockLevels.Length];
		
		
		for(int i = 0; i<m_unlockLevels.Length;++i)
		{
			ret[i] = m_unlockLevels[i];
		}
		
		return ret;
	}

    public string GetID()
    {
        return m_id;
    }

    public float GetBossTimeToSpawn()
    {
        return m_bossTimeToSpawn;
    }

	// Properties
	
	/// <summary>
	/// Gets the level name.
	/// </summary>
	/// <value>
	/// The level name.
	/// </value>
	public string LevelNameID 
	{
		get 
		{
			return m_name;
		}
	}
	
	/// <summary>
	/// Gets the scene ID
	/// </summary>
	/// <value>
	/// The scene ID.
	/// </value>
	public string SceneID
	{
		get
		{
			return m_sceneId;
		}
	}

	public string TerrainSceneID
	{
		get
		{
			return m_terrainSceneId;
		}
	}
	
	/// <summary>
	/// Gets the normal reward.
	/// </summary>
	/// <value>
	/// The normal reward.
	/// </value>
	public int NormalReward
	{
		get
		{
			return m_normalReward;
		}
	}
	
	/// <summary>
	/// Gets the hard reward.
	/// </summary>
	/// <value>
	/// The hard reward.
	/// </value>
	public int HardReward
	{
		get
		{
			return m_hardReward;
		}
	}
	
	/// <summary>
	/// Gets the very hard reward.
	/// </summary>
	/// <value>
	/// The very hard reward.
	/// </value>
	public int VeryHardReward
	{
		get
		{
			return m_veryHardReward;
		}
	}
	
	/// <summary>
	/// used on boss levels
	/// </summary>
	public int BossReward
	{
		get
		{
			return m_bossReward;
		}
	}

    public float NormalTotalUnitsMultiplier
    {
        get
        {
            return m_normalTotalUnitsMultiplier;
        }
    }

    public float HardTotalUnitsMultiplier
    {
        get
        {
            return m_hardTotalUnitsMultiplier;
        }
    }

    public float VeryHardTotalUnitsMultiplier
    {
        get
        {
            return m_veryHardTotalUnitsMultiplier;
        }
    }

    public float NormalTimeSpawnMultiplier
    {
        get
        {
            return m_normalTimeSpawnMultiplier;
        }
    }

    public float HardTimeSpawnMultiplier
    {
        get
        {
            return m_hardTimeSpawnMultiplier;
        }
    }

    public float VeryHardTimeSpawnMultiplier
    {
        get
        {
            return m_veryHardTimeSpawnMultiplier;
        }
    }

	/// <summary>
	/// EasyUnits, MediumUnits and HardUnits return the stored arrays themselves, unlike
	/// GetUnlockLevels, so a caller's changes reach the asset.
	/// </summary>
	public GameObject[] EasyUnits
	{
		get
		{
			return m_easyUnits;
		}
	}
	
	public GameObject[] MediumUnits
	{
		get
		{
			return m_mediumUnits;
		}
	}
	
	public GameObject[] HardUnits
	{
		get
		{
			return m_hardUnits;
		}
	}
	
	/// <summary>
	/// Returned as stored; no difficulty multiplier is applied here.
	/// </summary>
	public int TotalUnits
	{
		get
		{
			return m_totalUnits;
		}
	}
	
	public float SpawnTime
	{
		get
		{
			return m_spawnTime;
		}
	}
}
