using System.Linq;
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
		p.Tap("hud_btn_back");
		p.Run("tap " + p.Where("box_squirrel_0"), "wait 8");
		p.Run("drag " + p.Gui("item_water") + " " + p.Where("box_squirrel_0/eq_water"), "wait 1", "drag " + p.Gui("item_litter") + " " + p.Where("box_squirrel_0/eq_litter"), "wait 1");
		p.Tap("tab_med");
		p.Run("drag " + p.Gui("item_bandage") + " " + p.Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 1");
		p.Run("wait 40");
		Assert.True(ParkManager.IsRequestActive());
		p.Tap("hud_btn_back");
		p.Run("tap " + p.Where("box_squirrel_1"), "wait 3");
		int[] l = (p.Where("box_squirrel_1/litter_0") + " " + p.Where("box_squirrel_1/litter_1") + " " + p.Where("box_squirrel_1/dirt_0") + " " + p.Where("box_squirrel_1/dirt_1")).Split(' ').Select(int.Parse).ToArray();
		p.Run($"drag {l[0] - 60} {l[1]} {l[2] + 50} {l[3]}", "wait 1", $"drag {l[4] - 60} {l[5]} {l[6] + 50} {l[7]}", "wait 1", $"drag {l[6] + 50} {l[7]} {l[4] - 60} {l[5]}", "wait 1");
		Assert.True(ParkManager.instance.houses[0].boxes[1].cleaned);
		Assert.False(DayManager.ReadyToFinish());
		p.Tap("hud_btn_zoo");
		p.Tap("hud_adoption_no");
		Assert.True(DayManager.ReadyToFinish());
	}
}
