using System;
using System.IO;
using UnityEngine;
using Xunit;

// GameData, GameSettings, GameModeManager, UserData and MatchSession as the Title and Lobby use them.
public class CoreDataTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every one; the Guid keeps the
	/// folder unique, and the variable is set before the reset that rereads PlayerPrefs.
	/// </summary>
	public CoreDataTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
		GameRun.Set("GAME_DATA_DIR=" + dir);
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		GameRun.End();
	}

	[Fact]
	public void LevelThresholdsGiveLevelAndProgress()
	{
		GameData data = GameData.Instance;
		data.Start();
		data.Start();	// the Title runs Start on every visit
		// 1199 exp is still index 0 and 1200 is index 1, so the first step starts at 1200; 61100
		// reaches the last index, equal to the count of 19, which shows the second Start did not
		// add the table twice.
		Assert.Equal(0, data.FindExpIndex(1199));
		Assert.Equal(1, data.FindExpIndex(1200));
		Assert.Equal(data.GetExpCount(), data.FindExpIndex(61100));
		Assert.Equal(19, data.GetExpCount());
		// 2000 exp is 800 past the 1200 threshold in a step 1500 wide, about 0.533; at 70000, far
		// past the top, progress stays at 1.
		Assert.Equal(800f / 1500f, data.GetExpProgress(2000), 3);
		Assert.Equal(1f, data.GetExpProgress(70000));
		Assert.Equal(3, data.GetTierForLevel(data.FindExpIndex(61100)));
		Assert.Equal(1f, data.GetStepProgress(4000));
		Assert.Equal(0.5f, data.GetStepProgress(3550));
	}

	[Fact]
	public void ShopProductsAreFiledByPrice()
	{
		GameData data = new GameData();
		data.Start();
		// The third argument files a product under gold (0) or gems (1); the one with 2 lands in
		// neither list, as both counts stay at 1.
		data.AddShopProduct(2, "Gold Sack", 0, 6000, "52", "6,000 gold", "");
		data.AddShopProduct(9, "Gem Bag", 1, 300, "$4.99", "300 gems", "");
		data.AddShopProduct(3, "Neither", 2, 1, "1", "", "");
		Assert.Equal("Gold Sack", data.GetGoldProduct(2).Name);
		Assert.Equal("Gem Bag", data.GetGemProduct(2).Name);
		Assert.Equal(1, data.GetGoldProductCount());
		Assert.Equal(1, data.GetGemProductCount());
		Assert.Null(data.GetGoldProduct(3));
	}

	[Fact]
	public void SettingsAreSavedAndReadBack()
	{
		Assert.Equal(100f, new GameSettings().GetSensitivity());
		GameSettings settings = new GameSettings();
		settings.Start();
		Assert.True(settings.IsSettingEnabled(GameSettings.SETTINGTYPE.BLOOM));
		// SavePlaySettings is the only save call, yet the display settings changed here also come
		// back after the restart below.
		settings.SetSettingEnabled((int)GameSettings.SETTINGTYPE.BLOOM, false);
		settings.SetSettingState((int)GameSettings.SETTINGTYPE.QUALITY, 2);
		settings.SetPlaySettingValue((int)GameSettings.PLAYSETTYPE.SENSITIVITY, 37);
		settings.SetPlaySettingEnabled((int)GameSettings.PLAYSETTYPE.AUTOSHOOT, false);
		settings.SavePlaySettings();

		EngineLoop.Reset();	// a restart: PlayerPrefs are read from the file again
		GameSettings again = new GameSettings();
		again.Start();
		Assert.False(again.IsSettingEnabled(GameSettings.SETTINGTYPE.BLOOM));
		Assert.True(again.IsSettingEnabled(GameSettings.SETTINGTYPE.COLOR));
		Assert.Equal(2, again.GetSettingState(GameSettings.SETTINGTYPE.QUALITY));
		Assert.Equal(37f, again.GetSensitivity());
		Assert.False(again.IsPlaySettingEnabled(GameSettings.PLAYSETTYPE.AUTOSHOOT));
	}

	[Fact]
	public void GameModeIsKept()
	{
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.SURVIVAL);
		Assert.Equal(GameModeManager.GAMEMODE.SURVIVAL, GameModeManager.inst.GetGameMode());
		// The mode lives in a plain singleton, so it is put back to NONE or later tests would
		// start in SURVIVAL.
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
	}

	[Fact]
	public void LoginTypeAndAccountSurviveARestart()
	{
		MatchSession.inst.m_strAccessID = "device-7";
		MatchSession.inst.m_strPassword = "1234";
		MatchSession.inst.SaveLoginType(2);

		EngineLoop.Reset();
		// Blanking the in-memory ID means the assertions below only pass if Awake reloaded it from
		// PlayerPrefs.
		MatchSession.inst.m_strAccessID = string.Empty;
		MatchSession.inst.Awake();
		Assert.Equal(2, MatchSession.inst.GetLoginType());
		Assert.Equal(2, MatchSession.inst.GetPlatformIndex());
		Assert.Equal("device-7", MatchSession.inst.m_strAccessID);
		Assert.Equal("1234", MatchSession.inst.m_strPassword);
		Assert.Equal("device-7", MatchSession.inst.LoadGuestInfo());

		MatchSession.inst.SaveLoginType(1);
		Assert.Equal(string.Empty, MatchSession.inst.LoadGuestInfo());
		MatchSession.inst.ClearLocalCache();
		Assert.Equal(string.Empty, MatchSession.inst.GetLoginID());
	}

	[Fact]
	public void MatchResultIsOneValueUnderEachName()
	{
		// All three setters write the one value GetMatchingResult reads, so each call replaces the
		// last: 2, then 1, then 0.
		MatchSession.inst.SetEndReason(2);
		Assert.Equal(2, MatchSession.inst.GetMatchingResult());
		MatchSession.inst.SetPhase(1);
		Assert.Equal(1, MatchSession.inst.GetMatchingResult());
		MatchSession.inst.SetMatchState(0);
		Assert.Equal(0, MatchSession.inst.GetMatchingResult());
		MatchSession.inst.SelectCharacter(2);
		Assert.Equal(2, MatchSession.inst.GetCharacterSlot());
		Assert.Equal(2, MatchSession.inst.GetCharacterId());
		MatchSession.inst.RECV_Reset();
		Assert.Equal(0, MatchSession.inst.GetCurrentSlot());
	}

	[Fact]
	public void UserDataRules()
	{
		GameData.Instance.Start();
		UserData user = UserData.Instance;
		user.Start();
		user.Reset();
		MatchSession.inst.SelectCharacter(1);
		user.ModifyStatusEffect(1, 4, 1, 1, 100);	// dropped: no such soldier yet
		Assert.Null(user.GetStatusEffect(1, 4));

		// 1300 exp lies between the 1200 and 2700 thresholds, so GetExpIndex gives 1.
		user.ModifyHeroInfo(1, 1300, 0, 0, 0, 0, 0, 0, 0);
		user.ModifyStatusEffect(1, 4, 1, 1, 0);	// a rental with no time left is created expired
		Assert.Equal(0, user.GetStatusEffect(1, 4).state);
		user.ModifyStatusEffect(1, 4, 1, 1, 0);	// an update is stored as given
		Assert.Equal(1, user.GetStatusEffect(1, 4).state);

		Assert.Equal(1, user.GetExpIndex());
		// The score is capped at GetMaxExp, which puts the soldier on the top level, 19, and its
		// title on that level's tier.
		user.AddScore(1, 100000);
		Assert.Equal(GameData.Instance.GetMaxExp(), user.GetScore(1));
		Assert.Equal(GameData.Instance.GetTierForLevel(19), user.ReturnCurrentUsedTitle());

		user.SetUserProperty(UserData.USERPROPERTY.GEM, 70);
		Assert.Equal(70, user.GetUserProperty(UserData.USERPROPERTY.GEM));
	}

	[Fact]
	public void MeleeComesFromTheCatalogue()
	{
		UserData user = UserData.Instance;
		Assert.Equal(3, user.GetAttackVariantCount(1));
		Assert.Equal(1, user.GetAttackVariantCount(9));
		Assert.Equal(65f * user.GetCharStatRate((int)UserData.CHARSTATE.DAMAGE), user.GetMeleePower(1, 2));
		Assert.Equal(50f * user.GetCharStatRate((int)UserData.CHARSTATE.DAMAGE), user.GetMeleePower(1, 7));
		Assert.Equal("United States", CountryName(163));
		Assert.Null(CountryCatalog.inst.GetCountry(-1));
	}

	static string CountryName(int code)
	{
		CountryCatalog.inst.Start();
		return CountryCatalog.inst.GetCountry(code).name;
	}
}
