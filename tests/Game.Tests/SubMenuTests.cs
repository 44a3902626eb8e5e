using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SubMenuTests : GameTest
{
	// Points of the controls that share a name: the inactive tabs (m_TopButton), the arrows
	// (m_Allow, the right one turned about its centre) and the Upgrade button.
	const string ASSET_TAB = "click 888 106";
	/// <summary>
	/// The tabs and arrows share control names, so they are clicked by position.
	/// </summary>
	const string TROPHY_TAB = "click 946 106";
	const string BACK = "click 444 116";
	const string LEFT = "click 360 731";
	const string RIGHT = "click 981 731";
	const string ASSET_RIGHT = "click 1001 399";
	const string UPGRADE = "click 941 674";


	GuiRecord[] Plays()
	{
		return Engine.Gui.Where(r => r.Name == "Play").ToArray();
	}

	[Fact]
	public void MissionsPageByFourAndOnlyAnUnlockedOneIsPlayed()
	{
		WriteSave(("unlock", "6"));
		Start("Submenu");
		Run("wait 0.1");
		// 26 entries, four to a page, make 7 pages.
		Assert.True(Shows("2 / 7"));	// opens at the last unlocked entry's page: entries 4-7
		// Unlock 6 enables entries up to 6; entry 7 on the same page stays locked.
		Assert.Equal(new[] { true, true, true, false }, Plays().Select(p => p.Enabled));

		Run("click 962 657");	// the locked entry 7's Play
		// -1 means no mission is chosen.
		Assert.Equal(-1, CS_GameData.g_CurrMissionIndex);
		Assert.True(Shows("2 / 7"));

		Run(RIGHT, RIGHT, RIGHT, RIGHT, RIGHT);
		Assert.True(Shows("7 / 7"));
		Assert.Equal(2, Plays().Length);	// entries 24 and 25
		// A RIGHT on the last page stays there; likewise the seventh LEFT below stays on page 1.
		Run(RIGHT);
		Assert.True(Shows("7 / 7"));
		Run(LEFT, LEFT, LEFT, LEFT, LEFT, LEFT, LEFT);
		Assert.True(Shows("1 / 7"));
		Run(RIGHT);
		Assert.True(Shows("2 / 7"));

		Run("click 962 545");	// entry 6, mission 1
		Assert.Equal("GameMain", Engine.LoadedLevel);
		Assert.Equal(6, CS_GameData.g_CurrMissionIndex);
		Assert.Equal(1, CS_GameData.g_Level);
		Assert.Equal(0, CS_GameData.g_TutorialLv);
		Assert.Equal(360, CS_GameData.g_TimeLimited);
		Assert.Equal(360f, CS_GameData.g_TimeRemind);
		Assert.Equal(2000, CS_GameData.g_TargetMoney);
		Assert.Equal(2, CS_GameData.g_NumOfPlayerAirplane);
	}

	[Fact]
	public void UpgradeTakesTheCostRaisesTheLevelAndAppliesTheAward()
	{
		WriteSave(("money", "3000"), ("assetlv", "01000000"), ("trophy", ALL_TROPHIES));
		Start("Submenu");
		Assert.Equal(2, CS_GameData.g_NumOfCars[1]);	// the saved level 1's award: one more tug
		Run(ASSET_TAB, "wait 1.2");
		Assert.True(Shows("LV 1 Pushback Tug"));
		Assert.True(Shows("$1250"));

		Run(UPGRADE);
		// 3000 less the $1250 cost.
		Assert.Equal(1750f, CS_GameData.g_PlayerMoney);
		Assert.Equal(2, CS_GameData.g_AssetLevel[1]);
		Assert.Equal(4f, CS_GameData.g_CarsSpeed[1]);	// level 2: speed +1
		Assert.True(Shows("LV 2 Pushback Tug"));
		Assert.True(Shows("1750"));
		Assert.True(Shows("$2500"));
	}

	[Fact]
	public void TrophiesPageByThreeAndNewOnesPopUpOneByOne()
	{
		WriteSave(("tutorial", "1111111"), ("highscore/mission[1]", "3500"));
		Start("Submenu");
		// The tutorial digits all set and mission 1's high score grant trophies 0, 1 and 4.
		Assert.Equal(new[] { 1, 1, 0, 0, 1, 0 }, CS_GameData.g_Trophy.Take(6));
		Assert.True(Shows("You won the trophy: Trainee!"));
		Run("click OK");
		Assert.True(Shows("You won the trophy: First Flight!"));
		Run("click OK");
		Assert.True(Shows("You won the trophy: Good Job!"));
		Run("click OK");
		Assert.False(Shows("OK"));

		Run(TROPHY_TAB, "wait 1.2");
		// 30 trophies, three to a page, make 10 pages.
		Assert.True(Shows("1 / 10"));
		Assert.True(Shows("Trophies won: 3"));
		Assert.True(Shows("Trainee"));
		Run(RIGHT);
		Assert.True(Shows("2 / 10"));
		Assert.True(Shows("Good Job"));

		// earned once: entering again shows no popup
		Run(BACK, "wait 1", "click m_Start", "wait 0.1");
		Assert.Equal("Submenu", Engine.LoadedLevel);
		Assert.False(Shows("OK"));
		Assert.Equal(3, CS_GameData.g_TrophyCount);
	}

	// CS_Trophy.CheckRank: mission 1's score is graded against mission 1's entry (target 2000),
	// not against entry 0, a tutorial (target 0, where any score is an "A").
	[Fact]
	public void RankTrophiesJudgeEachMissionAgainstItsOwnTarget()
	{
		WriteSave(("unlock", "6"), ("highscore/mission[1]", "2100"));
		Start("Submenu");
		Run("click OK");	// First Flight
		// 2100 against the target of 2000 ranks E; at 3100 it ranks A.
		Assert.True(Shows("E"));	// mission 1's rank on its entry
		Assert.Equal(0, CS_GameData.g_Trophy[4]);
		Assert.False(Shows("OK"));

		CS_GameData.g_HighScoreMission[0] = 3100;
		Run(BACK, "wait 1", "click m_Start", "wait 0.1");
		Assert.True(Shows("A"));
		Assert.True(Shows("You won the trophy: Good Job!"));
		Assert.Equal(1, CS_GameData.g_Trophy[4]);
	}

	// Each kind of award of CS_LevelConst's table goes to its own car type: less minigame
	// time (2), more score (3), one more car with one more dolly (4, the baggage tractor).
	[Fact]
	public void UpgradeAwardsFollowTheLevelTable()
	{
		// Types 1 to 4 start at level 1. Three upgrades of $1250 each, for types 2, 3 and 4, spend
		// exactly the 3750.
		WriteSave(("money", "3750"), ("assetlv", "01111000"), ("trophy", ALL_TROPHIES));
		Start("Submenu");
		// The tab opens on type 1; each ASSET_RIGHT moves to the next type before its upgrade.
		Run(ASSET_TAB, "wait 1.2", ASSET_RIGHT, UPGRADE, ASSET_RIGHT, UPGRADE, ASSET_RIGHT, UPGRADE);
		Assert.Equal(new[] { 0, 1, 2, 2, 2, 0, 0, 0 }, CS_GameData.g_AssetLevel);
		Assert.Equal(0f, CS_GameData.g_PlayerMoney);
		Assert.Equal(13, CS_GameData.g_MinigameTime[2]);
		Assert.Equal(120, CS_GameData.g_MinigameScore[3]);
		Assert.Equal(2, CS_GameData.g_NumOfCars[4]);
		Assert.Equal(3, CS_GameData.g_NumOfDollys);
	}

	[Fact]
	public void UpgradeIsRefusedWithoutTheMoneyAndAtLevelFive()
	{
		WriteSave(("money", "5000"), ("assetlv", "04500000"), ("trophy", ALL_TROPHIES));
		Start("Submenu");
		Run(ASSET_TAB, "wait 1.2");
		// The tug's $5500 next level costs more than the 5000 held.
		Assert.True(Shows("$5500"));
		Assert.False(Control("Upgrade").Enabled);
		Run(UPGRADE);
		// A click on the disabled button changes nothing.
		Assert.Equal(4, CS_GameData.g_AssetLevel[1]);

		Run(ASSET_RIGHT);
		Assert.True(Shows("LV 5 Jet Bridge"));
		Assert.False(Control("Upgrade").Enabled);
		Run(UPGRADE);
		// Level 5 is the top level, so the jet bridge is never raised and the money is kept.
		Assert.Equal(5, CS_GameData.g_AssetLevel[2]);
		Assert.Equal(5000f, CS_GameData.g_PlayerMoney);
	}
}
