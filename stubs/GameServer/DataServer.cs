// Stand-in for the game's own login/data server, which is not rebuilt here. It runs in-process,
// keeps accounts, characters, inventory, currencies, ranks, ad times and notices and answers the
// client's NetworkCoroutines from them. The accounts live in one file, GAME_SERVER_DATA (default
// gameserver.json in the working folder): read when a request comes, written back after a request
// that changed them, so copies of the game started from one folder share one server. Its settings
// are plain values, each read from an environment variable: GAME_SERVER_VERSION, GAME_SERVER_DOWNLOAD, GAME_SERVER_MAINTENANCE (1 =
// in maintenance), GAME_SERVER_DOWN (1 = no answers at all), GAME_SERVER_LIST ("name=address,...",
// default one server at GAME_SERVER_HOST, else GAME_PHOTON_SERVER, else localhost: the address the
// lobby hands to Photon), GAME_SERVER_AD_COOLDOWN (seconds),
// GAME_SERVER_NOTICE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public class DataServer
	{
		public class Item { public int Id; public int State; public int Slot; public DateTime Until; }
		public class Training { public int Id; public int State; public int Source; public DateTime Until; }

		public class Character
		{
			public int Slot, Score, Level, Group, Tier, Kill, Death, SourceId, Flags, Display;
			public Dictionary<int, Item> Items = new Dictionary<int, Item>();
			public Dictionary<int, Training> Trainings = new Dictionary<int, Training>();
		}

		public class Account
		{
			public string Id, Password, Name, Email, Device, Nickname, SessionKey = string.Empty;
			public bool Banned;
			public int Gold, Gem, Process, Country;
			public SortedDictionary<int, Character> Characters = new SortedDictionary<int, Character>();
			public int RankScore, Win, Lose, Kill, KillStreak, SurvivalWin;
			public DateTime AdTime = DateTime.MinValue;
		}

		public class RankRow { public int Rank, Country, Win, Lose, Score, Exp, Gold, Kill, KillStreak, SurvivalWin; public string Name; }

		public string Version = Setting("GAME_SERVER_VERSION", "0.0.1");
		public string DownloadHost = Setting("GAME_SERVER_DOWNLOAD", "localhost");
		public bool Maintenance = Setting("GAME_SERVER_MAINTENANCE", "0") == "1";
		public bool Down = Setting("GAME_SERVER_DOWN", "0") == "1";
		public string ServerList = Setting("GAME_SERVER_LIST", "Server 1=" + Setting("GAME_SERVER_HOST", Setting("GAME_PHOTON_SERVER", "localhost")));
		public int AdCooldown = int.Parse(Setting("GAME_SERVER_AD_COOLDOWN", "600"));
		public List<string> Notices = new List<string>(Setting("GAME_SERVER_NOTICE", "").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
		public string DataFile = Setting("GAME_SERVER_DATA", "gameserver.json");
		public int StartGold = 1000;
		public const int RANK_PAGE = 10;

		Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		string stored = null;
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		static DataServer instance = null;
		public static DataServer inst { get { if (instance == null) instance = new DataServer(); return instance; } }

		// A fresh server with its settings read again (a restart).
		public static void Restart() { instance = null; }

		static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		// One request: the accounts read again if the file changed since, then written back if the answer changed them.
		public void Request(Action answer)
		{
			string text = File.Exists(DataFile) ? File.ReadAllText(DataFile) : null;
			if (text != null && text != stored)
			{
				accounts = JsonSerializer.Deserialize<Dictionary<string, Account>>(text, json);
				stored = text;
			}
			answer();
			text = JsonSerializer.Serialize(accounts, json);
			if (text == stored) return;
			string temp = DataFile + "." + Environment.ProcessId + ".tmp";
			File.WriteAllText(temp, text);
			File.Move(temp, DataFile, true);
			stored = text;
		}

		public Account Find(string id)
		{
			Account account;
			return id != null && accounts.TryGetValue(id, out account) ? account : null;
		}

		public int AgentAccess() { return Maintenance ? -1 : 0; }

		// name, address, user count (sessions open on this server), server id
		public List<string[]> GetServers()
		{
			int sessions = 0;
			foreach (Account a in accounts.Values)
				if (a.SessionKey.Length > 0) sessions++;
			List<string[]> rows = new List<string[]>();
			foreach (string entry in ServerList.Split(','))
			{
				string[] pair = entry.Split('=');
				rows.Add(new string[] { pair[0], pair.Length > 1 ? pair[1] : pair[0], sessions.ToString(), rows.Count.ToString() });
			}
			return rows;
		}

		public int CheckId(string id) { return Find(id) != null ? 0 : -1; }

		// 0 created (with the first soldier and its rifle) or, for an id that exists, the same password; else -1.
		public int SignUp(string id, string password, string name, string email, string device)
		{
			Account a = Find(id);
			if (a != null) return a.Password == password ? 0 : -1;
			a = new Account();
			a.Id = id; a.Password = password; a.Name = name; a.Nickname = name; a.Email = email; a.Device = device;
			a.Gold = StartGold;
			Character c = Unlock(a, 0);
			c.Items[0] = new Item { Id = 0, State = 2, Slot = 1 };
			accounts[id] = a;
			return 0;
		}

		// Before login: -1 when the account was last used on another device; hands out a session key.
		public int Connect(string id, string device, out string sessionKey)
		{
			Account a = Find(id);
			sessionKey = Guid.NewGuid().ToString("N");
			if (a == null) return 0;
			a.SessionKey = sessionKey;
			return a.Device.Length > 0 && a.Device != device ? -1 : 0;
		}

		// 0 logged in (the account moves to this device), -1 no such id, -2 wrong password, -4 banned.
		public int Login(string id, string password, string device)
		{
			Account a = Find(id);
			if (a == null) return -1;
			if (a.Password != password) return -2;
			if (a.Banned) return -4;
			a.Device = device;
			if (a.SessionKey.Length == 0) a.SessionKey = Guid.NewGuid().ToString("N");
			return 0;
		}

		public Character Unlock(Account a, int slot)
		{
			Character c;
			if (!a.Characters.TryGetValue(slot, out c))
			{
				c = new Character();
				c.Slot = slot;
				a.Characters[slot] = c;
			}
			return c;
		}

		public Character GetCharacter(Account a, int slot)
		{
			Character c;
			return a.Characters.TryGetValue(slot, out c) ? c : null;
		}

		public static int Remaining(DateTime until)
		{
			double seconds = (until - DateTime.UtcNow).TotalSeconds;
			return seconds > 0 ? (int)Math.Ceiling(seconds) : 0;
		}

		public void SetCharacter(Account a, int slot, int score, int level, int group, int tier, int kill, int death, int sourceId, int flags)
		{
			Character c = GetCharacter(a, slot);
			if (c == null) return;
			c.Score = score; c.Level = level; c.Group = group; c.Tier = tier; c.Kill = kill; c.Death = death; c.SourceId = sourceId; c.Flags = flags;
		}

		// A rental: time is added to what is left; returns the seconds now left.
		public int BuyItem(Account a, int slot, int itemId, int seconds)
		{
			Character c = GetCharacter(a, slot);
			if (c == null) return 0;
			Item item;
			if (!c.Items.TryGetValue(itemId, out item)) { item = new Item { Id = itemId }; c.Items[itemId] = item; }
			DateTime from = item.Until > DateTime.UtcNow ? item.Until : DateTime.UtcNow;
			item.Until = from.AddSeconds(seconds);
			if (item.State < 2) item.State = 1;
			return Remaining(item.Until);
		}

		public void SetItem(Account a, int slot, int itemId, int state, int equipSlot)
		{
			Character c = GetCharacter(a, slot);
			if (c == null) return;
			Item item;
			if (!c.Items.TryGetValue(itemId, out item)) { item = new Item { Id = itemId }; c.Items[itemId] = item; }
			item.State = state;
			item.Slot = equipSlot;
		}

		// Unlocks a training (seconds 0) or starts one for the given seconds at level source.
		public Training SetTraining(Account a, int slot, int stageId, int seconds, int source)
		{
			Character c = GetCharacter(a, slot);
			if (c == null) return null;
			Training t;
			if (!c.Trainings.TryGetValue(stageId, out t)) { t = new Training { Id = stageId }; c.Trainings[stageId] = t; }
			t.State = seconds > 0 ? 1 : 0;
			t.Source = source;
			t.Until = DateTime.UtcNow.AddSeconds(seconds);
			return t;
		}

		public Training GetTraining(Account a, int slot, int stageId)
		{
			Character c = GetCharacter(a, slot);
			Training t = null;
			if (c != null) c.Trainings.TryGetValue(stageId, out t);
			return t;
		}

		public void UpdateAccount(Account a, int gold, int gem, int process, int country)
		{
			a.Gold = gold; a.Gem = gem; a.Process = process; a.Country = country;
		}

		public void SetDisplay(Account a, int slot, int itemId)
		{
			Character c = GetCharacter(a, slot);
			if (c != null) c.Display = itemId;
		}

		public int ItemTimeLeft(Account a, int slot, int itemId)
		{
			Character c = GetCharacter(a, slot);
			Item item;
			return c != null && c.Items.TryGetValue(itemId, out item) ? Remaining(item.Until) : 0;
		}

		public void SetTrainingState(Account a, int slot, int stageId, int state, int source)
		{
			Training t = GetTraining(a, slot, stageId);
			if (t == null) return;
			t.State = state;
			t.Source = source;
		}

		public void WatchedAd(Account a) { a.AdTime = DateTime.UtcNow; }

		public void SetRank(Account a, int score, int win, int lose, int kill, int killStreak, int survivalWin)
		{
			a.RankScore = score; a.Win = win; a.Lose = lose; a.Kill = kill; a.KillStreak = killStreak; a.SurvivalWin = survivalWin;
		}

		// 0 changed, -1 another account uses it, -2 not changed (no account or an empty name).
		public int ChangeNickname(Account a, string nickname)
		{
			if (a == null || string.IsNullOrEmpty(nickname)) return -2;
			foreach (Account other in accounts.Values)
				if (other != a && other.Nickname == nickname) return -1;
			a.Nickname = nickname;
			return 0;
		}

		public int AdTimeLeft(Account a) { return Remaining(a.AdTime.AddSeconds(AdCooldown)); }

		// The board ordered by rank score, then kills, then id: one page of rows, ranks from 1.
		List<Account> Board()
		{
			List<Account> sorted = new List<Account>(accounts.Values);
			sorted.Sort((x, y) => x.RankScore != y.RankScore ? y.RankScore.CompareTo(x.RankScore) : x.Kill != y.Kill ? y.Kill.CompareTo(x.Kill) : string.CompareOrdinal(x.Id, y.Id));
			return sorted;
		}

		public List<RankRow> RankBoard(int page)
		{
			List<Account> sorted = Board();
			List<RankRow> rows = new List<RankRow>();
			for (int i = page * RANK_PAGE; i < sorted.Count && i < (page + 1) * RANK_PAGE; i++)
				rows.Add(Row(sorted[i], i + 1));
			return rows;
		}

		public RankRow MyRank(Account a)
		{
			return Row(a, Board().IndexOf(a) + 1);
		}

		RankRow Row(Account a, int rank)
		{
			int exp = 0;
			foreach (Character c in a.Characters.Values) exp += c.Score;
			return new RankRow { Rank = rank, Name = a.Nickname, Country = a.Country, Win = a.Win, Lose = a.Lose, Score = a.RankScore, Exp = exp, Gold = a.Gold, Kill = a.Kill, KillStreak = a.KillStreak, SurvivalWin = a.SurvivalWin };
		}
	}
}
