/*
 * Starts each screen by name and drives it with scripted waits and clicks, checking which image
 * shows, what the output reports and which level is loaded.
 */
using UnityEngine;
using Xunit;

// The screens of their own: the splash and the thanks.
public class ScreensTests : GameTest
{
	[Fact]
	public void SplashFadesTheLogosInAndOutInTurnThenLoadsSerials()
	{
		Start("Splash");
		Assert.True(Shows("logo_0"));
		Run("wait 2.5");
		Assert.True(Shows("logo_0"));
		Run("wait 1");
		Assert.True(Shows("logo_1"));
		// Up to 4.5 seconds in, the second logo shows but the output has no sign of a load yet;
		// one more second brings the load's message.
		Assert.DoesNotContain("Serials", Output);
		Run("wait 1");
		Assert.Contains("Serials is not part of this project", Output);
		Run("wait 3");
		Assert.False(Shows("logo_1"));
	}

	[Fact]
	public void ThanksFadesInAndAClickLeadsToTheSubMenu()
	{
		Start("Thanks");
		Assert.True(Shows("thanks"));
		// A first click leaves the level as it is; only the second loads the sub menu.
		Run("click 500 500");
		Assert.Equal("Thanks", Engine.LoadedLevel);
		Run("click 500 500");
		Assert.Equal("Submenu", Engine.LoadedLevel);
	}
}
