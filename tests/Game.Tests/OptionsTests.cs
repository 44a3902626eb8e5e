/*
 * Opens the options from the main menu or the sub menu and checks where each control leads. Volume
 * bars reach the audio sources and the save file, and fullscreen and quality reach the screen and
 * quality settings. Help returns to the options, Main Menu and Quit ask first, and Restart is
 * shown only while a mission is set up.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests : GameTest
{
	[Fact]
	public void VolumesReachTheAudioAndTheCrossSaves()
	{
		Start();
		Run("key escape");
		// Bars come in drawing order: music first, then sound.
		GuiRecord[] bars = Engine.Gui.Where(r => r.Kind == "scrollbar").ToArray();
		GuiRecord music = bars[0];
		GuiRecord sound = bars[1];
		// Clicks at one fifth and four fifths of each bar's width give 20 and 80 on a 0 to 100
		// scale. Clicking 10 pixels down keeps the click inside the bar.
		Run("click " + (music.Rect.x + music.Rect.width / 5) + " " + (music.Rect.y + 10));
		Run("click " + (sound.Rect.x + sound.Rect.width * 4 / 5) + " " + (sound.Rect.y + 10));
		Assert.Equal(20, CS_GameData.g_MusicVolume, 0);
		Assert.Equal(80, CS_GameData.g_SoundVolume, 0);

		Run("wait 0.1");
		CS_BGM bgm = GameObject.Find("GUI").GetComponent<CS_BGM>();
		// Applied on the next frame and scaled to 0 to 1, so 20 becomes 0.2.
		Assert.Equal(0.2f, bgm.m_BGMAudio.volume, 2);
		Assert.Equal(0.8f, CS_SoundManager.g_SoundManager.m_Click.volume, 2);

		Run("click cross");
		Assert.False(Shows("Options"));
		// Closing with the cross writes both volumes to the save.
		Assert.Contains("<musicvolume>20</musicvolume>", File.ReadAllText(SavePath));
		Assert.Contains("<soundvolume>80</soundvolume>", File.ReadAllText(SavePath));
	}

	[Fact]
	public void FullscreenSetsTheResolutionAndQualityTheLevel()
	{
		Start();
		Run("key escape", "click toggle", "wait 0.1");
		// An int flag, where 1 means fullscreen.
		Assert.Equal(1, CS_GameData.g_IsFullscreen);
		Assert.True(Screen.fullScreen);

		Run("click High", "wait 0.1");
		Assert.Equal(2, CS_GameData.g_Quality);
		// High is quality level 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		Run("click toggle", "wait 0.1");
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void HelpFromTheOptionsComesBackToThem()
	{
		Start();
		Run("key escape", "click Help");
		Assert.False(Shows("Options"));
		Run("click Next", "click Next", "click Next", "click OK");
		Assert.True(Shows("Options"));
	}

	[Fact]
	public void MainMenuAsksThenGoesBackAndQuitAsks()
	{
		Start("Submenu");
		Run("key escape", "click Main Menu");
		Assert.True(Shows("Yes"));
		Run("click No");
		Assert.Equal("Submenu", Engine.LoadedLevel);

		Run("key escape", "click Main Menu", "click Yes");
		Assert.Equal("MainMenu", Engine.LoadedLevel);

		Run("key escape", "click Quit");
		Assert.False(Engine.QuitRequested);
		Run("click Yes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void RestartOnlyWhileAMissionIsSetUp()
	{
		Start();
		Run("key escape");
		// At the main menu no mission is set up, so Restart is hidden.
		Assert.False(Shows("Restart"));
		Run("click cross");

		// Setting up mission 6 directly is enough to make Restart appear.
		CS_GameData.SetupLevel(6);
		Run("wait 0.1");
		CS_GuiOption.g_OptionMenu.ShowOption();
		Run("wait 0.1");
		Assert.True(Shows("Restart"));
		CS_GameData.g_LevelMoney = 500;
		Run("click Restart");
		// Restart clears the level money and reloads GameMain for the same mission index.
		Assert.Equal(0, CS_GameData.g_LevelMoney);
		Assert.Equal(6, CS_GameData.g_CurrMissionIndex);
		Assert.Equal("GameMain", Engine.LoadedLevel);
	}
}
