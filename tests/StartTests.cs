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
		p.Gui("title_en");
		p.Gui("hud_start_play");
	}
}
