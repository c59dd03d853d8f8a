/*
 * Drives a tutored game through Play's text commands (tap, drag, wait, where, screen) at screen
 * points that Gui and Where return as "x y" strings. It then checks static game state, component
 * fields and the squirrel's tallies in the ActionCounter save string. InBox0 opens the first
 * squirrel box for most tests. Count lets a test compare a tally before and after an action.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// box care, cleaning and animal touches, played after the tutorial
public class BoxTests
{

	// a count of ActionCounter as the savegame holds it
	static int Count(ActionType _a)
	{
		// The save string is split on '&' and the first field is skipped, then the action's field
		// is split on '|' by animal. For example, an ActionType of value 2 reads field 3 and takes
		// the squirrel's entry from it. With no ActionCounter, or a missing field, this throws
		// rather than giving 0.
		string[] s = ((ActionCounter)Object.FindObjectOfType(typeof(ActionCounter))).GetSaveData().Split('&');
		return int.Parse(s[1 + (int)_a].Split('|')[(int)AnimalType.squirrel]);
	}

	static string Above(Play _p, string _name)
	{
		// Only the first two numbers are kept, and y drops by 20, so "300 420" becomes "300 400".
		int[] w = _p.Where(_name).Split(' ').Select(int.Parse).ToArray();
		return w[0] + " " + (w[1] - 20);
	}

	static Play InBox0()
	{
		// The tutorial ends in box 1, so this backs out and opens the first squirrel box, with 3
		// and 8 second waits before asserting it is active.
		Play p = new Play().Tutored();
		p.Run("tap " + p.Gui("hud_btn_back"), "wait 3");
		p.Run("tap " + p.Where("box_squirrel_0"), "wait 8");
		Assert.Equal(Play.Box(0), ParkManager.actAnimalBox);
		return p;
	}

	[Fact]
	public void ItemsFillTheirEquipmentOnceAndDecoTakesItsSpotOnce()
	{
		Play p = InBox0();
		BoxEquipment[] eq = Play.Box(0).equipments;
		// These are read before the drags, so the asserts check changes rather than what the
		// tutorial left.
		int xp = Progress.xp, food = Count(ActionType.giveFood), litter = eq[2].charge;
		p.Run("drag " + p.Gui("item_water") + " " + p.Where("box_squirrel_0/eq_water"), "wait 1");
		// Litter dropped on the water spot must change nothing: eq[2] keeps its charge and
		// giveLitter stays 0.
		p.Run("drag " + p.Gui("item_litter") + " " + p.Where("box_squirrel_0/eq_water"), "wait 1");
		p.Run("drag " + p.Gui("item_food") + " " + p.Where("box_squirrel_0/eq_food"), "wait 1");
		// Water and food both reach a charge of 1, but only water adds a tally; food must equal
		// its earlier count, and the xp gain is 5 in all.
		Assert.Equal(new[] { 1, 1, litter }, eq.Take(3).Select(e => e.charge));
		Assert.Equal(1, Count(ActionType.giveWater));
		Assert.Equal(food, Count(ActionType.giveFood));
		Assert.Equal(0, Count(ActionType.giveLitter));
		Assert.Equal(xp + 5, Progress.xp);

		Inventory.AddItem("deco_nutbowl");
		p.Run("tap " + p.Gui("tab_deco"), "wait 1");
		p.Run("drag " + p.Gui("item_deco_nutbowl") + " " + p.Where("box_squirrel_0/eq_food"), "wait 1");
		Assert.Equal("deco_nutbowl", eq[1].decoID);
		Assert.Equal(1, eq[1].charge);
		// A second drop of the same deco on the same spot adds nothing: giveDeco stays 1, and the
		// model sits under eq_food.
		p.Run("drag " + p.Gui("item_deco_nutbowl") + " " + p.Where("box_squirrel_0/eq_food"), "wait 1");
		Assert.Equal(1, Count(ActionType.giveDeco));
		Assert.StartsWith("eq_food", p.Run("where eq_food/deco_nutbowl_model(Clone)"));
		p.Gui("item_in_use");
	}

	[Fact]
	public void SnackAndTheRightMedicationGoToTheAnimalTheWrongOneIsRefused()
	{
		Play p = InBox0();
		Animal a = Play.Box(0).animal;
		p.Run("drag " + p.Gui("item_snack") + " " + p.Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 3");
		Assert.Equal(1, a.numSnacks);
		Assert.Equal(1, Count(ActionType.giveSnack));
		p.Run("tap " + p.Gui("tab_med"), "wait 1");
		// The pill is the wrong medication here, so affliction stays 1 and nothing is counted. The
		// bandage then sets affliction to -1 and health to 1.
		p.Run("drag " + p.Gui("item_pill") + " " + p.Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 3");
		Assert.Equal(1, a.affliction);
		Assert.Equal(0, a.numMedication);
		Assert.False(Play.Box(0).IsActionDone(ActionType.giveMedication));
		p.Run("drag " + p.Gui("item_bandage") + " " + p.Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 3");
		Assert.Equal(-1, a.affliction);
		Assert.Equal(1f, a.health);
		Assert.Equal(1, Count(ActionType.giveMedication));
		Assert.Equal(1, Count(ActionType.heal));
	}

	// three places for four items: the highlighted snack, scrolled to, is the one to drag
	[Fact]
	public void AHighlightedItemShowsItsTabAndIsDraggedWhenScrolled()
	{
		Play p = InBox0();
		Animal a = Play.Box(0).animal;
		((Inventory)Object.FindObjectOfType(typeof(Inventory))).numEntries = 3;
		p.Run("tap " + p.Gui("tab_med"), "wait 1");
		// The highlight is set from code, then the arrow scrolls the snack into one of the three
		// places.
		p.Call(() => Inventory.SetHighlight("snack"));
		p.Run("wait 0.1");
		p.Run("tap " + p.Gui("arrow_next"), "wait 1");
		p.Run("drag " + p.Gui("item_snack") + " " + p.Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 3");
		Assert.Equal(1, a.numSnacks);
	}

	// a tab tapped while the inventory leaves with the box
	[Fact]
	public void ATabTappedAfterLeavingTheBoxLeavesTheFocusFree()
	{
		Play p = InBox0();
		p.Run("tap " + p.Gui("hud_btn_back"));
		int[] tab = p.Gui("tab_med").Split(' ').Select(int.Parse).ToArray();
		// the tab moves on by two frames before the finger lifts
		p.Run("tap " + tab[0] + " " + (tab[1] + 32), "wait 3");
		// The late tap must log no exception and must leave input working, which opening box 1
		// then shows.
		Assert.DoesNotContain("Exception", p.log);
		p.Run("tap " + p.Where("box_squirrel_1"), "wait 3");
		Assert.Equal(Play.Box(1), ParkManager.actAnimalBox);
	}

	[Fact]
	public void SweepThenHoseMakeTheEmptyBoxClean()
	{
		Play p = new Play().Tutored();
		AnimalBox b = Play.Box(1);
		Assert.Equal(b, ParkManager.actAnimalBox);
		Assert.Null(b.animal);
		Assert.False(b.cleaned);
		int[] d = p.Pair("dirt");
		// Each stroke runs 50 pixels past both ends of the dirt pair. For example, d = {100, 200,
		// 300, 400} gives dirt "50 200 350 400" and back "350 400 50 200".
		string dirt = (d[0] - 50) + " " + d[1] + " " + (d[2] + 50) + " " + d[3], back = (d[2] + 50) + " " + d[3] + " " + (d[0] - 50) + " " + d[1];
		// washing waits for the sweep
		p.Run("drag " + dirt, "wait 1");
		Assert.True(!b.cleaned && b.dirt.All(x => x.gameObject.activeSelf && x.charge == 1f));
		int[] l = p.Pair("litter");
		p.Run("drag " + (l[0] - 60) + " " + l[1] + " " + (l[2] + 30) + " " + l[3], "wait 2");
		Assert.Equal(1, Count(ActionType.sweepBox));
		// Sweeping sets litter to -1 and hides the bucket. A stroke each way over the dirt then
		// cleans the box and brings back its equipment and the inventory.
		Assert.Equal(-1, b.GetLitterCharge());
		Assert.False(b.trashBucket.gameObject.activeSelf);
		p.Run("drag " + dirt, "wait 1");
		p.Run("drag " + back, "wait 1");
		Assert.True(b.cleaned);
		Assert.Equal(1, Count(ActionType.cleanBox));
		Assert.True(b.equipments.All(e => e.gameObject.activeSelf));
		Assert.True(Inventory.IsVisible());
		Assert.True(b.IsActionDone(ActionType.sweepBox));
	}

	[Fact]
	public void TapStrokeAndClipboard()
	{
		Play p = InBox0();
		string animal = Above(p, "box_squirrel_0/animal_squirrel(Clone)");
		p.Run("tap " + animal, "wait 2");
		Assert.Equal(1, Count(ActionType.tapAnimal));
		// Dragging to a y that is 60 smaller counts as a stroke, and the log must show the camera
		// going to stroke and straight back to box.
		p.Run("drag " + animal + " " + animal.Split(' ')[0] + " " + (int.Parse(animal.Split(' ')[1]) - 60));
		Assert.Equal(1, Count(ActionType.strokeAnimal));
		Assert.Contains("CamState: stroke\nCamState: box\n", p.log.Replace("\r", ""));
		p.Run("wait 2", "tap " + p.Where("box_squirrel_0/clipboard"), "wait 1");
		Assert.True(HUD.IsPopupActive());
		p.Gui("portrait_squirrel");
	}

	[Fact]
	public void AnimalWalksAndComesToTheReadyPositionWhenItsBoxOpens()
	{
		Play p = new Play().Tutored();
		AnimalBox b = Play.Box(0);
		var seen = new System.Collections.Generic.HashSet<BoxPosition>();
		// Over thirty one-second steps, the test records each box position whose target the animal
		// comes within 0.1 of.
		for (int i = 0; i < 30; i++)
		{
			p.Run("wait 1");
			seen.UnionWith(b.boxPositions.Where(x => (x.target.position - b.animal.transform.position).magnitude < 0.1f));
		}
		Assert.True(seen.Count >= 3, "visited " + seen.Count);
		p.Run("tap " + p.Gui("hud_btn_back"), "wait 3");
		// After the box reopens, the animal must stand at readyPosition within 0.1.
		p.Run("tap " + p.Where("box_squirrel_0"), "wait 12");
		Assert.True((b.readyPosition.target.position - b.animal.transform.position).magnitude < 0.1f);
		Assert.True(Inventory.IsVisible());
	}
}
