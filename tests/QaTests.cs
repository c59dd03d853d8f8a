using UnityEngine;
using Xunit;

// faults found by playing long sessions from the host
public class QaTests
{
	// a declined request leaves every box done: the day may end
	[Fact]
	public void ADeclinedRequestAllowsTheClockout()
	{
		Play p = new Play().Tutored();
		p.Care();
		p.Run("wait 40");
		Assert.True(ParkManager.IsRequestActive());
		p.Clean();
		Assert.True(Play.Box(1).cleaned);
		Assert.False(DayManager.ReadyToFinish());
		p.Tap("hud_btn_zoo");
		p.Tap("hud_adoption_no");
		Assert.True(DayManager.ReadyToFinish());
	}
}
