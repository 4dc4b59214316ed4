/*
 * Keeps one process-wide store of player data, reached through the lazily created Instance. The
 * store holds per-hero records (score, match tallies, status effects, item effects, item slots),
 * per-enemy records keyed by weapon order index, and two enum-indexed lists of account properties
 * and character stat percentages. Start must run before the property and stat lookups return
 * anything but their defaults, because it fills those lists in enum order so each enum value
 * doubles as its list index. The Modify methods create a record or overwrite it in place, and the
 * getters read it back. Melee damage and title lookups combine this data with GameData and
 * TableManager tables.
 */
using System.Collections.Generic;

public class UserData {
	/// <summary>
	/// Hero records keyed by hero id; each record owns its effect, item-effect and slot
	/// dictionaries.
	/// </summary>
	Dictionary<int, Player> heroInfoMap = new Dictionary<int, Player>();
	/// <summary>
	/// Enemy records keyed by weapon order index, reusing StatusEffect as a plain id/state/amount
	/// holder.
	/// </summary>
	Dictionary<int, StatusEffect> enemyInfoMap = new Dictionary<int, StatusEffect>();
	/// <summary>
	/// Entry at position n belongs to USERPROPERTY n, since Start adds them in enum order.
	/// </summary>
	List<UserPropertyEntry> userPropertyMap = new List<UserPropertyEntry>();
	/// <summary>
	/// Entry at position n belongs to CHARSTATE n; every stat starts at 100, meaning 100 percent.
	/// </summary>
	List<CharStatEntry> charStatListInfo = new List<CharStatEntry>();

    public void Start()
    {
        // MAX is a sentinel, so this adds GOLD through COUNTRY, four entries, each at 0 with an
        // empty label. A second call to Start appends a further set, and index lookups keep
        // reading the first set.
        for(USERPROPERTY i=USERPROPERTY.GOLD;i<USERPROPERTY.MAX;++i)
        {
            AddUserPropertyInfo(i, 0, string.Empty);
        }

        for (CHARSTATE i = CHARSTATE.ATTACKSPEED; i < CHARSTATE.MAX; ++i )
        {
            // ATTACKSPEED matches no case below and keeps this default label.
            string name = "ATTSPD";
            switch(i)
            {
                case CHARSTATE.DAMAGE:
                    name = "DAMAGE";
                    break;
                case CHARSTATE.ACCURACY:
                    name = "ACCURAC";
                    break;
                case CHARSTATE.DETECTRANGE:
                    name = "DETECT";
                    break;
                case CHARSTATE.TURRETRPM:
                    name = "TRPM";
                    break;
                case CHARSTATE.MOVESPEED:
                    name = "MOVESPD";
                    break;
                case CHARSTATE.DEFENCE:
                    name = "DEFENCE";
                    break;
                case CHARSTATE.TURNSPEED:
                    name = "TURNSPD";
                    break;
            }
            AddCharStatInfo(i, 100, name);
        }
    }

    public void Reset()
    {
        // The property and stat lists are left untouched, so Start need not run again after a
        // reset.
        heroInfoMap.Clear();
        enemyInfoMap.Clear();
    }

    private void AddUserPropertyInfo(USERPROPERTY property, int value, string label)
    {
        UserPropertyEntry info = new UserPropertyEntry();
        info.Property = property;
        info.Value = value;
        info.Label = label;

        userPropertyMap.Add(info);
    }

    private void AddCharStatInfo(CHARSTATE stat, int value, string label)
    {
        CharStatEntry info = new CharStatEntry();
        info.Stat = stat;
        info.Value = value;
        info.Label = label;

        charStatListInfo.Add(info);
    }

    public void ModifyHeroInfo(int id, int score, int win, int lose, int draw, int kill, int death, int headshot, int survivalWin)
    {
        // Updating overwrites the scalar fields only; the existing effect, item-effect and slot
        // dictionaries are kept as they are.
        if (heroInfoMap.ContainsKey(id))
        {
            heroInfoMap[id].Id = id;
            heroInfoMap[id].Score = score;
            heroInfoMap[id].Win = win;
            heroInfoMap[id].Lose = lose;
            heroInfoMap[id].Draw = draw;
            heroInfoMap[id].kill = kill;
            heroInfoMap[id].death = death;
            heroInfoMap[id].Headshot = headshot;
            heroInfoMap[id].SurvivalWin = survivalWin;

            return;
        }

        Player newInfo = new Player();
        newInfo.Id = id;
        newInfo.Score = score;
        newInfo.Win = win;
        newInfo.Lose = lose;
        newInfo.Draw = draw;
        newInfo.kill = kill;
        newInfo.death = death;
        newInfo.Headshot = headshot;
        newInfo.SurvivalWin = survivalWin;

        newInfo.Effects = new Dictionary<int, StatusEffect>();

        newInfo.ItemSlots = new Dictionary<int, ItemSlotEntry>();

        newInfo.ItemEffects = new Dictionary<int, ItemEffect>();

        // Each new hero gets one empty slot per ITEMSLOT value (PRIMARY, SECONDARY, GRENADE),
        // keyed by the slot's int value, so ItemSlotInfo finds slots 0 to 2 without further setup.
        for (ITEMSLOT slot = ITEMSLOT.PRIMARY; slot < ITEMSLOT.MAX; ++slot )
        {
            ItemSlotEntry item = new ItemSlotEntry();
            item.Slot = slot;
            item.Count = 0;

            newInfo.ItemSlots.Add((int) slot, item);
        }

        heroInfoMap.Add(id, newInfo);
    }

    public void ModifyStatusEffect(int id, int effectID, int state, int amount, int duration)
    {
        // Effects for an unknown hero are dropped; ModifyHeroInfo has to create the hero first.
        if(!heroInfoMap.ContainsKey(id))
        {
            return;
        }

        if(heroInfoMap[id].Effects.ContainsKey(effectID))
        {
            heroInfoMap[id].Effects[effectID].Id = effectID;
            heroInfoMap[id].Effects[effectID].state = state;
            heroInfoMap[id].Effects[effectID].Amount = amount;
            heroInfoMap[id].Effects[effectID].Duration = duration;
        }
        else
        {
            StatusEffect newEffect = new StatusEffect();
            newEffect.Id = effectID;
            newEffect.state = state;
            newEffect.Amount = amount;
            newEffect.Duration = duration;

            // Only a newly added effect is normalised: state 1 with duration 0 or less is stored
            // as 0. The update branch above stores state as given.
            if (newEffect.state == 1 && newEffect.Duration <= 0)
                newEffect.state = 0;

            heroInfoMap[id].Effects.Add(effectID, newEffect);
        }
    }

    public void ModifyItemEffect(int id, int effectID, int state, int source, int duration)
    {
        if(!heroInfoMap.ContainsKey(id))
        {
            return;
        }

        // Same create-or-update rule as ModifyStatusEffect, applied to the hero's item-effect
        // dictionary.
        if(heroInfoMap[id].ItemEffects.ContainsKey(effectID))
        {
            heroInfoMap[id].ItemEffects[effectID].Id = effectID;
            heroInfoMap[id].ItemEffects[effectID].state = state;
            heroInfoMap[id].ItemEffects[effectID].Source = source;
            heroInfoMap[id].ItemEffects[effectID].Duration = duration;
        }
        else
        {
            ItemEffect newEffect = new ItemEffect();
            newEffect.Id = effectID;
            newEffect.state = state;
            newEffect.Source = source;
            newEffect.Duration = duration;

            if (newEffect.state == 1 && newEffect.Duration <= 0f)
                newEffect.state = 0;

            heroInfoMap[id].ItemEffects.Add(effectID, newEffect);
        }
    }

    public void AddEnemyInfo(int id)
    {
        // Only ids that resolve to a weapon in GameData get an enemy record, and an id already
        // present is left as it is.
        GameData.WeaponInfo weapon = GameData.Instance.GetWeaponInfoByOrderIndex(id);
        if (weapon == null)
            return;

        if (!enemyInfoMap.ContainsKey(id))
        {
            StatusEffect newInfo = new StatusEffect();
            newInfo.Id = id;
            newInfo.state = 0;
            newInfo.Amount = 0;

            enemyInfoMap.Add(id, newInfo);
        }
    }

    public void AddScore(int id, int amount)
    {
        if (!heroInfoMap.ContainsKey(id))
            return;

        // Score is capped at GameData's max exp; for example, with a cap of 1000, a score of 980
        // plus 50 is stored as 1000.
        heroInfoMap[id].Score += amount;
        if (heroInfoMap[id].Score > GameData.Instance.GetMaxExp())
            heroInfoMap[id].Score = GameData.Instance.GetMaxExp();
    }

    public Player GetPlayer(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        return heroInfoMap[id];
    }

    public int GetScore(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return 0;

        return heroInfoMap[id].Score;
    }

    public Dictionary<int, StatusEffect> GetStatusEffects(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        // Returns the stored dictionary itself, so a caller's changes to it alter the hero's data.
        return heroInfoMap[id].Effects;
    }

    public int GetStatusEffectState(int id, int effectID)
    {
        if (!heroInfoMap.ContainsKey(id))
            return 0;

        if (!heroInfoMap[id].Effects.ContainsKey(effectID))
            return 0;

        // An unknown hero or effect reads as state 0, the same as an inactive effect.
        return heroInfoMap[id].Effects[effectID].state;
    }

    public StatusEffect GetStatusEffect(int id, int effectID)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        if(!heroInfoMap[id].Effects.ContainsKey(effectID))
        {
            return null;
        }

        return heroInfoMap[id].Effects[effectID];
    }

    public ItemSlotEntry ItemSlotInfo(int id, int slot)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        if (!heroInfoMap[id].ItemSlots.ContainsKey(slot))
        {
            return null;
        }

        return heroInfoMap[id].ItemSlots[slot];
    }

    public ItemEffect GetItemEffect(int id, int effectID)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        if (!heroInfoMap[id].ItemEffects.ContainsKey(effectID))
        {
            return null;
        }

        return heroInfoMap[id].ItemEffects[effectID];
    }

    public Dictionary<int, ItemEffect> GetItemEffects(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return null;

        return heroInfoMap[id].ItemEffects;
    }

    public int GetHeroInfoSize()
    {
        return heroInfoMap.Count;
    }

    public int GetStatusEffectCount(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return 0;

        return heroInfoMap[id].Effects.Count;
    }

    public int ItemEffectCount(int id)
    {
        if (!heroInfoMap.ContainsKey(id))
            return 0;
        
        return heroInfoMap[id].ItemEffects.Count;
    }

    public int GetNextItemEffectId(int id)
    {
        // Returns one more than the highest item-effect id held, or 1 when there are none; for
        // example, ids 2 and 5 give 6.
        if (!heroInfoMap.ContainsKey(id))
            return 1;

        int nextId = 1;
        foreach (ItemEffect effect in heroInfoMap[id].ItemEffects.Values)
        {
            int candidate = effect.Id + 1;
            if (candidate > nextId)
                nextId = candidate;
        }
        return nextId;
    }

    public int EnemyCount()
    {
        return enemyInfoMap.Count;
    }

    public StatusEffect EnemyInfo(int id)
    {
        if (!enemyInfoMap.ContainsKey(id))
            return null;

        return enemyInfoMap[id];
    }

    public CharStatEntry GetCharStat(int index)
    {
        // Indices past the list, including every index before Start has run, return null rather
        // than throwing.
        if (index >= charStatListInfo.Count)
            return null;

        return charStatListInfo[index];
    }

    public int GetCharStatValue(int index)
    {
        if (index >= charStatListInfo.Count)
            return 0;

        return charStatListInfo[index].Value;
    }

    public float GetCharStatRate(int index)
    {
        if (index >= charStatListInfo.Count)
            return 1f;

        // The stored percentage becomes a multiplier: 100 gives 1.0 and 150 gives 1.5. Out of
        // range gives 1, so the stat has no effect.
        return charStatListInfo[index].Value / 100f;
    }

    public int GetEnemyInfoPoint(int id, int effectID)
    {
        // The fallback of 30 is used for an unknown hero, a missing item effect or a stage
        // GameData cannot find.
        if (!heroInfoMap.ContainsKey(id))
            return 30;

        if (heroInfoMap[id].ItemEffects.ContainsKey(effectID))
        {
            // Item effects are keyed by stage, so the stage is the effect's.
            GameData.StageInfo stage = GameData.Instance.GetStage(effectID);
            if (stage != null)
            {
                int p = stage.Stars;
                // Stage stars plus twice the effect's Source; for example, 3 stars and Source 4
                // give 11.
                p += heroInfoMap[id].ItemEffects[effectID].Source * 2;
                return p;
            }
        }

        return 30;
    }

    public void SetUserProperty(USERPROPERTY property, int value)
    {
        // Relies on the list being filled in enum order by Start; before that the list is empty
        // and the set is ignored.
        int propertyIndex = (int)property;

        if (propertyIndex >= userPropertyMap.Count)
            return;

        userPropertyMap[propertyIndex].Value = value;
    }

    public int GetUserProperty(USERPROPERTY property)
    {
        int propertyIndex = (int)property;
        if (propertyIndex >= userPropertyMap.Count)
            return 0;

        return userPropertyMap[propertyIndex].Value;
    }

    public int GetExpIndex()
    {
        // Looks up the exp level from the score of the player currently in the match session.
        return GameData.Instance.FindExpIndex(Instance.GetScore(MatchSession.inst.GetPlayerId()));
    }

    /// <summary>
    /// Melee damage of one attack variant of a soldier class, from the catalogue's melee table,
    /// scaled by the DAMAGE stat. An unknown class or variant hits with the base 50.
    /// </summary>
    public float GetMeleePower(int classIdx, int attackIndex)
    {
        float power = 50f;
        string[] row = GetMeleeRow(classIdx);
        // Column 0 holds the class index, so variant n reads column n+1; for example, row
        // {"3","40","60"} with attackIndex 1 gives 60 before scaling.
        if (row != null && attackIndex >= 0 && attackIndex + 1 < row.Length)
            power = float.Parse(row[attackIndex + 1]);
        return power * GetCharStatRate((int)CHARSTATE.DAMAGE);
    }

    public int GetAttackVariantCount(int classIdx)
    {
        string[] row = GetMeleeRow(classIdx);
        // A class with no table row still reports one variant, which GetMeleePower serves with the
        // base 50.
        return row == null ? 1 : row.Length - 1;
    }

    string[] GetMeleeRow(int classIdx)
    {
        // Linear scan of the melee table, matching the first column as text against the class
        // index; the first match wins.
        foreach (string[] row in TableManager.inst.GetRows("melee"))
        {
            if (row[0] == classIdx.ToString())
                return row;
        }
        return null;
    }

    /// <summary>
    /// The title the player shows: the tier of the current level.
    /// </summary>
    public int ReturnCurrentUsedTitle()
    {
        return GameData.Instance.GetTierForLevel(GetExpIndex());
    }

    public class StatusEffect
    {
        public int Id;
        public int state;
        public int Amount;
        /// <summary>
        /// Duration is a double here but a float in ItemEffect, so the two effect kinds are
        /// compared against different zero literals.
        /// </summary>
        public double Duration;
    }

    public class ItemEffect
    {
        public int Id;
        public int state;
        public int Source;
        public float Duration;
    }

    public class Player
    {
        public int Id;
        public int Score;
        public int Win;
        public int Lose;
        public int Draw;
        public int kill;
        public int death;
        public int Headshot;
        public int SurvivalWin;
        public Dictionary<int, StatusEffect> Effects;
        public Dictionary<int, ItemSlotEntry> ItemSlots;
        public Dictionary<int, ItemEffect> ItemEffects;
    }

    public class UserPropertyEntry
    {
        public USERPROPERTY Property;
        public int Value;
        public string Label;
    }

    public class CharStatEntry
    {
        public CHARSTATE Stat;
        public int Value;
        public string Label;
    }

    public class ItemSlotEntry
    {
        public ITEMSLOT Slot;
        public int Count;
    }

    /// <summary>
    /// MAX is not a stat; it bounds the loops in Start and marks the list length.
    /// </summary>
    public enum CHARSTATE
    {
        ATTACKSPEED=0,
        DAMAGE,
        ACCURACY,
        DETECTRANGE,
        TURRETRPM,
        MOVESPEED,
        DEFENCE,
        TURNSPEED,
        MAX
    }

    /// <summary>
    /// MAX bounds the slot loop in ModifyHeroInfo and is never stored as a slot.
    /// </summary>
    public enum ITEMSLOT
    {
        PRIMARY=0,
        SECONDARY,
        GRENADE,
        MAX
    }

    public enum USERPROPERTY
    {
        GOLD=0,
        GEM,
        PROCESS,
        COUNTRY,
        MAX
    }

    private static UserData instance = null;
    public static UserData Instance
    {
        get
        {
            // The store is created on first access with empty collections, and Start still has to
            // be called on it.
            if (instance == null){

                instance = new UserData();
            }
            return instance;
        }
    }
}
