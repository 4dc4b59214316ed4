/*
 * Holds the game's lookup data as a lazily created singleton. It keeps icon textures loaded from
 * Resources, dictionaries of mission, weapon, stage and shop records filled by the Add methods,
 * and two ascending threshold tables. Those tables turn a running experience total into a band
 * index and a fill ratio. Start must run before AddWeapon or AddShopProduct can attach icons and
 * before any threshold query, and Instance does not call it. Records are looked up by key, missing
 * keys return null, and ClearCollections empties only the records.
 */
using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////
public class GameData 
{
	// Use this for initialization
	public void Start () 
	{
		// Fifty weapon icons are named by the two-digit number i+1, except slots 36 to 39, which
		// all load number 36; i=0 loads ui_item_wp_01 and i=38 loads ui_item_wp_36. A missing
		// resource leaves that slot null.
		for(int i=0; i<50; ++i)
		{
			int num = (i >= 36 && i < 40) ? 36 : (i+1);
			string path = "UI/Item/ui_item_wp_" + num.ToString("D2");
			weaponTextures[i] = (Resources.Load(path) as Texture2D);
		}

		// Seven gold slots, but the number is capped at 5, so slots 4, 5 and 6 all load
		// ui_store_gold_05.
		for(int i=0; i<7; ++i)
		{
			string path = "UI/Store/ui_store_gold_0" + Mathf.Min(i+1, 5).ToString();
			goldGoodsTextures[i] = (Resources.Load(path) as Texture2D);
		}

		// Same capping as gold: slots 4 to 6 share ui_store_gem_05.
		for(int i=0; i<7; ++i)
		{
			string path = "UI/Store/ui_store_gem_0" + Mathf.Min(i+1, 5).ToString();
			gemGoodsTextures[i] = (Resources.Load(path) as Texture2D);
		}

		// Loads ui_level01 through ui_level10; GetLevelIcon only reaches the first four, since
		// tiers run 0 to 3.
		for(int i=0; i<10; ++i)
		{
			string path = "UI/Lobby/ui_level" + (i+1).ToString("D2");
			levelTextures[i] = (Resources.Load(path) as Texture2D);
		}
		// The Title runs Start on every visit, so the threshold lists are filled afresh.
		m_listLevelStage.Clear();
		m_listExpStage.Clear();
		// Both lists must stay strictly ascending, because every lookup below takes the first
		// threshold greater than the value.
		ParseLevelGraph();
		ParseExpGraph();
	}

	/// <summary>
	/// Fills the level table with 19 ascending thresholds ending at 61100, the value GetMaxExp
	/// reports.
	/// </summary>
	void ParseLevelGraph()
	{
		m_listLevelStage.Add(1200);
		m_listLevelStage.Add(2700);
		m_listLevelStage.Add(4500);
		m_listLevelStage.Add(6600);
		m_listLevelStage.Add(9000);
		m_listLevelStage.Add(11700);
		m_listLevelStage.Add(14700);
		m_listLevelStage.Add(18700);
		m_listLevelStage.Add(23200);
		m_listLevelStage.Add(28050);
		m_listLevelStage.Add(33300);
		m_listLevelStage.Add(38000);
		m_listLevelStage.Add(41000);
		m_listLevelStage.Add(44100);
		m_listLevelStage.Add(47300);
		m_listLevelStage.Add(50600);
		m_listLevelStage.Add(54000);
		m_listLevelStage.Add(57500);
		m_listLevelStage.Add(61100);
	}

	/// <summary>
	/// Fills the step table with 11 ascending thresholds from 100 to 3850; GetStepProgress
	/// hard-codes indices 9 and 10, so the length must stay 11.
	/// </summary>
	void ParseExpGraph()
	{
		m_listExpStage.Add(100);
		m_listExpStage.Add(250);
		m_listExpStage.Add(450);
		m_listExpStage.Add(700);
		m_listExpStage.Add(1000);
		m_listExpStage.Add(1350);
		m_listExpStage.Add(1750);
		m_listExpStage.Add(2200);
		m_listExpStage.Add(2700);
		m_listExpStage.Add(3250);
		m_listExpStage.Add(3850);
	}

	/// <summary>
	/// Empties the five record dictionaries so the Add methods can run again without duplicate-key
	/// errors; textures and threshold lists are kept.
	/// </summary>
	public void ClearCollections () 
	{
		missionInfoes.Clear();
		weaponInfoes.Clear();
		stageInfoes.Clear();
		goldGoodsInfoes.Clear();
		gemGoodsInfoes.Clear();
	}

	public void AddMission(int id, string title, int level, int target, int progress, string description)
	{
		MissionInfo info = new MissionInfo();
		info.Id = id;
		info.Title = title;
		info.level = level;
		info.Target = target;
		info.Progress = progress;
		info.Description = description;
		// A Progress equal to Target gives 0; only a strictly larger Progress marks the mission
		// complete.
		info.IsComplete = (info.Progress > info.Target) ? 1 : 0;

		// Dictionary.Add throws ArgumentException on an id already present, so each id can be
		// added once between ClearCollections calls.
		missionInfoes.Add (id, info);
	}

	public void AddShopProduct(int id, string name, int price, int amount, string currency, 
	                           string description, string badge)
	{
		ShopProduct info = new ShopProduct ();
		info.Id = id;
		info.Name = name;
		info.Price = price;
		info.Amount = amount;
		info.Currency = currency;
		info.Description = description;
		info.Badge = badge;

		// Price acts as the currency selector: 0 files the product under gold, 1 under gem, and
		// any other value builds the record but stores it nowhere.
		switch (info.Price)
		{
		case 0:
			// The id indexes the 7-slot texture array directly, so gold ids must be 0 to 6 or the
			// lookup throws.
			info.Icon = goldGoodsTextures [id];
			goldGoodsInfoes.Add (id, info);
			break;
		case 1:
			// Subtracting 7 rebases gem ids, so id 9 becomes key 2 and GetGemProduct(2) finds it;
			// ids outside 7 to 13 throw on the texture lookup.
			id -= 7;
			info.Icon = gemGoodsTextures [id];
			gemGoodsInfoes.Add (id, info);
			break;
		}
	}

	public void AddWeapon(int id, string name, int rarity, int power, int attack, int defense, int speed, int cost,
	                      int durability, int range, int weight, int cooldown, int maxLevel, int grade, int level)
	{
		WeaponInfo info = new WeaponInfo();
		info.Id = id;
		info.Name = name;
		info.Rarity = rarity;
		info.Power = power;
		info.Attack = attack;
		info.Defense = defense;
		info.Speed = speed;
		info.Cost = cost;
		info.Durability = durability;
		info.Range = range;
		info.Weight = weight;
		info.Cooldown = cooldown;
		info.MaxLevel = maxLevel;
		info.Grade = grade;
		info.level = level;
		// IsMaxed is 1 only when Grade exceeds MaxLevel, not when it equals it.
		info.IsMaxed = (info.Grade > info.MaxLevel) ? 1 : 0;

		// Ids of 50 or more keep a null Icon instead of failing.
		if (id < weaponTextures.Length)
			info.Icon = weaponTextures [id];
		
		weaponInfoes.Add (id, info);
	}

	public void AddStage(int id, string name, int chapter, int stars, int reward, int threshold, int score, int level)
	{
		StageInfo info = new StageInfo();
		info.Id = id;
		info.Name = name;
		info.Chapter = chapter;
		info.Stars = stars;
		info.Reward = reward;
		info.Threshold = threshold;
		info.Score = score;
		info.level = level;
		// Same strict comparison: a Score equal to Threshold leaves IsCleared at 0.
		info.IsCleared = (info.Score > info.Threshold) ? 1 : 0;

		stageInfoes.Add (id, info);
	}

	public int GetWeaponCount()
	{
		return weaponInfoes.Count;
	}

	public int GetStageCount()
	{
		return stageInfoes.Count;
	}

	/// <summary>
	/// The argument is the record id used as the key, not a position; an absent key gives null
	/// rather than an exception.
	/// </summary>
	public StageInfo GetStage(int index)
	{
		if(false == stageInfoes.ContainsKey(index))
			return null;
		
		return stageInfoes [index];
	}

	public int GetMissionCount()
	{
		return missionInfoes.Count;
	}

	public MissionInfo GetMission(int index)
	{
		if(false == missionInfoes.ContainsKey(index))
			return null;
		
		return missionInfoes [index];
	}

	public int GetGoldProductCount()
	{
		return goldGoodsInfoes.Count;
	}
	
	public ShopProduct GetGoldProduct(int orderIndex)
	{
		if(false == goldGoodsInfoes.ContainsKey(orderIndex))
			return null;
		
		return goldGoodsInfoes [orderIndex];
	}

	public int GetGemProductCount()
	{
		return gemGoodsInfoes.Count;
	}

	/// <summary>
	/// Keys here are the rebased ids from AddShopProduct, 0 to 6, not the ids that were passed in.
	/// </summary>
	public ShopProduct GetGemProduct(int orderIndex)
	{
		if(false == gemGoodsInfoes.ContainsKey(orderIndex))
			return null;
		
		return gemGoodsInfoes [orderIndex];
	}

	/// <summary>
	/// The argument is the weapon id used as the key, not a position in any ordering.
	/// </summary>
	public WeaponInfo GetWeaponInfoByOrderIndex(int orderIndex)
	{
		if(false == weaponInfoes.ContainsKey(orderIndex))
			return null;
		
		return weaponInfoes [orderIndex];
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////
	public int FindStepIndex(int value)
	{
		// This returns the position of the first threshold strictly greater than value. A value at
		// or past the last threshold returns the list count (11), which GetStepProgress treats as full.
		for (int i = 0; i < m_listExpStage.Count; ++i) 
		{
			if(value < m_listExpStage[i])
				return i;
		}
		
		return m_listExpStage.Count;
	}

	/// <summary>
	/// Returns the first threshold above value; for example, 260 gives 450. At 3850 or more there
	/// is none, and 0 is returned.
	/// </summary>
	public int GetNextStep(int value)
	{
		for (int i = 0; i < m_listExpStage.Count; ++i) 
		{
			if(value < m_listExpStage[i])
				return m_listExpStage[i];
		}
		
		return 0;
	}
	
	public float GetStepProgress(int exp)
	{
		// Needs the list filled by Start, because the read of element 0 below throws on an empty
		// list.
		int index = FindStepIndex (exp);
		int next = index + 1;
		if(next >= m_listExpStage.Count)
			next = m_listExpStage.Count - 1;
		
		int begin_exp = exp;
		int end_exp = m_listExpStage[0];
		
		// Below the first threshold the ratio is exp/100.
		if(index == 0)
		{
			
		}
		else
		{
			begin_exp -= m_listExpStage[index - 1];
			// The last band, index 10 (3250..3849), measures against 3850-3250=600. Index 11
			// reports 1.0.
			if(index >= 10)
			{
				end_exp = m_listExpStage[10] - m_listExpStage[9];
				if(index >= 11)
					begin_exp = end_exp;
			}
			else
			{
				// Here next-1 equals index, so this is the width of the current band; exp 300
				// gives index 2 and (300-250)/(450-250) = 0.25.
				end_exp = m_listExpStage[next - 1] - m_listExpStage[index - 1];
			}
		}
		
		return (float)begin_exp / end_exp;
	}

	public int GetTierForLevel(int index)
	{
		// Groups level indices in fives: 0-4 gives tier 0, 5-9 tier 1, 10-14 tier 2, and 15-20
		// (six values) tier 3. Anything else, including negatives, falls back to tier 0.
		switch (index) {
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			return 0;
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			return 1;
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return 2;
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
			return 3;
		}
		
		return 0;
	}
	
	public Texture2D GetLevelIcon(int value)
	{
		int tier = GetTierForLevel (value);
		if (tier >= levelTextures.Length)
			return null;
		return levelTextures [tier];
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////
	public int GetMaxExp()
	{
		// An empty list, as before Start runs, yields 0 rather than throwing.
		int count = m_listLevelStage.Count;
		if (count < 1)
		{
			return 0;
		}

		return m_listLevelStage[count - 1];
	}

	public int GetExpCount()
	{
		return m_listLevelStage.Count;
	}

	/// <summary>
	/// Same search as FindStepIndex on the 19-entry level table: the first threshold above value,
	/// or 19 once value reaches 61100.
	/// </summary>
	public int FindExpIndex(int value)
	{
		for (int i = 0; i < m_listLevelStage.Count; ++i) 
		{
			if(value < m_listLevelStage[i])
				return i;
		}
		
		if(value >= GetMaxExp())
			return GetExpCount();
		
		return 0;
	}
	
	public int GetNextExp(int value)
	{
		for (int i = 0; i < m_listLevelStage.Count; ++i) 
		{
			if(value < m_listLevelStage[i])
				return m_listLevelStage[i];
		}
		
		return 0;
	}

	/// <summary>
	/// Fraction of the current level band, worked like GetStepProgress; 600 gives index 0 and
	/// 600/1200 = 0.5, and 3000 gives index 2 and (3000-2700)/(4500-2700) ≈ 0.17.
	/// </summary>
	public float GetExpProgress(int value)
	{
		int index = FindExpIndex (value);
		int next = index + 1;
		if(next >= m_listLevelStage.Count)
			next = m_listLevelStage.Count - 1;
		
		int begin_exp = value;
		int end_exp = m_listLevelStage[0];
		
		if(index == 0)
		{
			
		}
		else
		{
			begin_exp -= m_listLevelStage[index - 1];
			// With 19 entries this branch covers indices 18 and 19, both using the last band width
			// 61100-57500 = 3600; index 19 sets begin to that width so the ratio is 1.0.
			if(index >= m_listLevelStage.Count - 1)
			{
				end_exp = m_listLevelStage[m_listLevelStage.Count - 1] - m_listLevelStage[m_listLevelStage.Count - 2];
				if(index >= m_listLevelStage.Count)
					begin_exp = end_exp;
			}
			else
			{
				end_exp = m_listLevelStage[next - 1] - m_listLevelStage[index - 1];
			}
		}
		
		return (float)begin_exp / end_exp;
	}

	private static GameData instance = null;
	public static GameData Instance
	{
		get
		{
			// The instance is made with new on first access; GameData is a plain class, so nothing
			// calls Start automatically, and callers must run it before using textures or
			// thresholds.
			if (instance == null)
			{
				instance = new GameData();
				if (instance == null)
				{
					Debug.Log("Could not locate a GameData object. You have to have exactly one GameData in the scene.");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Record built by AddWeapon, where IsMaxed is a 0/1 flag and Icon may be null.
	/// </summary>
	public class WeaponInfo
	{
		public int Id;
		public string Name;
		public int Rarity;
		public int Power;
		public int Attack;
		public int Defense;
		public int Speed;
		public int Cost;
		public int Durability;
		public int Range;
		public int Weight;
		public int Cooldown;
		public int MaxLevel;
		public int Grade;
		public int level;
		public int IsMaxed;
		public Texture2D Icon;
	}

	public class StageInfo
	{
		public int Id;
		public string Name;
		public int Chapter;
		public int Stars;
		public int Reward;
		public int Threshold;
		public int Score;
		public int level;
		public int IsCleared;
	}

	public class MissionInfo
	{
		public int Id;
		public string Title;
		public int level;
		public int Target;
		public int Progress;
		public string Description;
		public int IsComplete;
	}
	
	public class ShopProduct
	{
		public int Id;
		public string Name;
		public int Price;
		public int Amount;
		public string Currency;
		public string Description;
		public string Badge;
		public Texture2D Icon;
	}

	/// <summary>
	/// Record tables keyed by id, except that the gem table uses id minus 7.
	/// </summary>
	Dictionary<int, MissionInfo> missionInfoes = new Dictionary<int, MissionInfo>();	//MissionInfo
	Dictionary<int, WeaponInfo> weaponInfoes = new Dictionary<int, WeaponInfo>();	//WeaponInfo
	Dictionary<int, StageInfo> stageInfoes = new Dictionary<int, StageInfo>();	//StageInfo
	Dictionary<int, ShopProduct> goldGoodsInfoes = new Dictionary<int, ShopProduct>();		//ShopProduct, 골드
	Dictionary<int, ShopProduct> gemGoodsInfoes = new Dictionary<int, ShopProduct>();		//ShopProduct, 보석

	/// <summary>
	/// These array lengths fix the loop counts in Start and the id ranges the Add methods accept
	/// for icons.
	/// </summary>
	Texture2D[] weaponTextures = new Texture2D[50];
	Texture2D[] goldGoodsTextures = new Texture2D[7];
	Texture2D[] gemGoodsTextures = new Texture2D [7];
	Texture2D[] levelTextures = new Texture2D[10];

	/// <summary>
	/// Level and step threshold tables, kept ascending and rebuilt by Start.
	/// </summary>
	List<int> m_listLevelStage = new List<int>();
	List<int> m_listExpStage = new List<int>();
}
