/*
 * Checks the persistent data folder. The first start creates the save and language files there,
 * and a later start reads the save back. Asset levels are read back along with the values derived
 * from them, such as car counts and speeds. Quitting writes every changed value, so the next start
 * restores it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void FirstStartCopiesSaveAndLangAndALaterStartReadsTheFileThere()
	{
		Start();
		string lang = Path.Combine(m_DataPath, "Datas", "lang.xml");
		Assert.True(File.Exists(SavePath));
		Assert.True(File.Exists(lang));
		// The shipped save has every asset level at 0 and one car of type 1.
		Assert.Equal(new int[8], CS_GameData.g_AssetLevel);
		Assert.Equal(1, CS_GameData.g_NumOfCars[1]);

		// One digit per asset, so 02000000 puts asset 1 at level 2.
		WriteSave(("money", "3000"), ("assetlv", "02000000"));
		File.WriteAllText(lang, "<lang/>");
		Restart();

		Assert.Equal(3000, CS_GameData.g_PlayerMoney);
		Assert.Equal(2, CS_GameData.g_AssetLevel[1]);
		Assert.Equal(2, CS_GameData.g_NumOfCars[1]);	// the pushback tug's level 1 award: one more car
		Assert.Equal(4f, CS_GameData.g_CarsSpeed[1]);	// and level 2: faster
		// The hand-written lang.xml is rewritten on start.
		Assert.Contains("<eng>", File.ReadAllText(lang));
	}

	[Fact]
	public void QuittingSavesWhatTheNextStartReadsBack()
	{
		Start();
		CS_GameData.g_PlayerMoney = 1250;
		CS_GameData.g_AssetLevel[3] = 2;
		CS_GameData.g_MusicVolume = 30;
		CS_GameData.g_SoundVolume = 70;
		CS_GameData.g_Trophy[4] = 1;
		CS_GameData.g_HighScoreMission[2] = 4200;
		CS_GameData.g_HighScoreMissionBestTime[2] = 321;
		CS_GameData.g_HighScoreTut[1] = 900;
		Run("quit");

		string save = File.ReadAllText(SavePath);
		Assert.Contains("<money>1250</money>", save);
		// Asset 3 at level 2 is the fourth digit. Trophy 4 is the fifth of 30 digits.
		Assert.Contains("<assetlv>00020000</assetlv>", save);
		Assert.Contains("<trophy>000010000000000000000000000000</trophy>", save);

		// Restart resets every static, so these values can only come back from the file.
		Restart();
		Assert.Equal(1250, CS_GameData.g_PlayerMoney);
		Assert.Equal(2, CS_GameData.g_AssetLevel[3]);
		Assert.Equal(30, CS_GameData.g_MusicVolume);
		Assert.Equal(70, CS_GameData.g_SoundVolume);
		Assert.Equal(1, CS_GameData.g_Trophy[4]);
		Assert.Equal(4200, CS_GameData.g_HighScoreMission[2]);
		Assert.Equal(321, CS_GameData.g_HighScoreMissionBestTime[2]);
		Assert.Equal(900, CS_GameData.g_HighScoreTut[1]);
	}
}
