/*
 * Drives the main menu through its named buttons: the slide-in, the help pages, the exit dialog
 * and the options. After each click it checks pause, button state, the loaded level and the save
 * file.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void ButtonsSlideInAndStartOpensTheSubMenu()
	{
		Start();
		// Buttons start off screen at x 1024 and take one second to slide to their rest positions.
		Assert.Equal(1024, Control("m_Start").Rect.x);
		Run("wait 1");
		Assert.Equal(789, Control("m_Start").Rect.x);
		Assert.Equal(781, Control("m_Exit").Rect.x);

		Run("click m_Start");
		Assert.Equal("Submenu", Engine.LoadedLevel);
	}

	[Fact]
	public void HelpShowsThePagesOneAfterAnotherAndCloses()
	{
		Start();
		Run("wait 1", "click m_Help");
		Assert.True(Shows("Click a vehicle button on the left to take control of that vehicle."));
		// Help pauses the game and disables the menu buttons until OK closes it.
		Assert.True(CS_GameData.g_GamePause);
		Assert.False(Control("m_Start").Enabled);

		Run("click Next", "click Next");
		Assert.True(Shows("Turn the camera with Q and E, zoom with the mouse wheel."));
		Run("click Next");
		Assert.False(Shows("Next"));
		Run("click OK");
		Assert.False(Shows("OK"));
		Assert.False(Shows("Options"));
		Assert.False(CS_GameData.g_GamePause);
		Assert.True(Control("m_Start").Enabled);
	}

	[Fact]
	public void ExitAsksNoStaysYesQuitsAndSaves()
	{
		Start();
		Run("wait 1", "click m_Exit");
		Assert.True(Shows("Yes"));
		Run("click No");
		Assert.False(Shows("Yes"));
		Assert.False(Engine.QuitRequested);
		// After the one-second wait the play time is 1.x seconds. The file holds it only once Yes
		// quits.
		Assert.DoesNotContain("<gametime>1.", System.IO.File.ReadAllText(SavePath));

		Run("click m_Exit", "click Yes");
		Assert.True(Engine.QuitRequested);
		Assert.Contains("Save Game On Quit", Output);
		Assert.Matches("<gametime>1\\.", System.IO.File.ReadAllText(SavePath));
	}

	[Fact]
	public void EscapeAndTheOptionsButtonOpenTheOptions()
	{
		Start();
		// Escape opens the options at once; the button needs the slide-in first.
		Run("key escape");
		Assert.True(Shows("Options"));
		Run("click cross");
		Assert.False(Shows("Options"));

		Run("wait 1", "click m_Option");
		Assert.True(Shows("Options"));
		Assert.True(CS_GameData.g_GamePause);
	}
}
