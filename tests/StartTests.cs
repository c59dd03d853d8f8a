/*
 * Tests drive a Play harness with scripted "wait" and "tap" commands, then check its log, the game
 * state and the recorded GUI to confirm that startup reaches the start screen and that the intro
 * skips or ends.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartRunsIntoTheParksStartScreen()
	{
		Play p = new Play();
		p.Run("wait 8");
		Assert.Contains("QualitySetter", p.log);
		Assert.Equal(Game.GameState.start, Game.state);
		Assert.DoesNotContain("UNKNOWN_LOCA_", p.log);
		Assert.DoesNotContain("Exception", p.log);
	}

	[Fact]
	public void IntroSkipsOnTapFromTheSecondStart()
	{
		Play p = new Play();
		p.Run("wait 0.5");
		p.Gui("overlay_black");
		p.Run("wait 1.5");
		// On a first start, no black overlay or skip control is recorded.
		Assert.DoesNotContain(Engine.guiRecord, g => g.text == "overlay_black" || g.text == "intro_skip");
		Assert.DoesNotContain("Intro: Load()", p.Run("tap 800 700", "wait 1"));
		Assert.Contains("Intro: LoadLevel(2)", p.Run("wait 5"));

		// Reusing the same data directory makes this a second start.
		p = new Play(p.dataDir);
		p.Run("wait 2");
		// The tap uses whatever Gui returns for the skip control.
		string log = p.Run("tap " + p.Gui("intro_skip"), "wait 0.2");
		p.Gui("overlay_black");
		Assert.Contains("Intro: LoadLevel(2)", log + p.Run("wait 0.8"));
	}

	// an empty slot after the first scene ends the intro there
	[Fact]
	public void IntroEndsAtAnEmptySceneSlot()
	{
		Play p = new Play();
		p.Run("wait 0.1");
		((Intro)Object.FindObjectOfType(typeof(Intro))).introScenes[1] = null;
		Assert.Contains("Intro: LoadLevel(2)", p.Run("wait 8"));
		Assert.DoesNotContain("Exception", p.log);
	}
}
