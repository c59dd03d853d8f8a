/*
 * Plays whole sessions through the host and checks the saved park, quitting, each tutorial step,
 * the camera and the transporter. A second Play built on the first one's dataDir starts the host
 * again on that folder, so what it finds there is what the first run wrote. PlayTutorial taps
 * through the tutorial up to the transporter step, or with _end to its last tip; Saved flattens
 * every saved component into one string so that two runs can be compared.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// played from the host: savegame, tutorial, camera, transporter
public class PlayTests
{
	static bool Drawn(string _text) { return Engine.guiRecord.Any(g => g.text == _text); }

	static void Near(string _a, string _b)
	{
		// Each string is "X Y"; both axes may differ by up to 2, so "100 50" is near "102 48" but
		// not near "103 50".
		int[] a = _a.Split(' ').Select(int.Parse).ToArray(), b = _b.Split(' ').Select(int.Parse).ToArray();
		Assert.True(Mathf.Abs(a[0] - b[0]) <= 2 && Mathf.Abs(a[1] - b[1]) <= 2, _a + " is not at " + _b);
	}

	// the tutorial: welcome, food into the bowl, the clipboard's card; then (_end) the transporter and its card, the adoption, the level-up, the last tip
	static Play PlayTutorial(bool _end, Play p = null)
	{
		p = p ?? new Play().ToPlay();
		p.Tap("hud_tutor_close", 2f);
		p.Tap("hud_tutor_close", 1f);
		p.Run("drag " + p.Gui("item_food") + " " + p.Where("box_squirrel_0/eq_food"), "wait 2");
		p.Tap("hud_tutor_close", 1);
		p.Run("tap " + p.Where("box_squirrel_0/clipboard"), "wait 1");
		p.Tap("hud_close", 2f);
		p.Tap("hud_tutor_close", 2f);
		if (_end)
			foreach (string b in new[] { "hud_btn_transporter", "hud_close", "hud_tutor_close", "hud_btn_zoo", "hud_adoption_yes", "hud_close", "hud_tutor_close" })
				p.Tap(b, 3f);
		return p;
	}

	// what the savegame holds, the clock aside
	static string Saved()
	{
		// Sorting by saveId makes the text independent of object order, and DayManager gives only
		// its day count, so the clock cannot make two runs differ.
		return string.Join("\n", Engine.objects.Select(g => g.GetComponent<ISavedata>()).Where(s => s != null).OrderBy(s => s.saveId)
			.Select(s => s is DayManager ? "day " + DayManager.numDays : s.GetSaveData())) + "\ncoins " + Store.IngameStore.coins;
	}

	[Fact]
	public void NewGameSavesAndRestoresTheWholePark()
	{
		Play p = new Play().ToPlay();
		Assert.Equal(AnimalData.instance.specialAnimals[1].name, Play.Box(0).animal.animalName);
		Assert.Equal(1, DayManager.numDays);
		Assert.Equal(0, Tutorial.actState);
		PlayTutorial(true, p);
		AnimalBox box = ParkManager.instance.houses[0].boxes.First(b => b.animal != null);
		string name = box.animal.animalName;
		// a decoration bought and set into the bowl, an achievement collected
		foreach (string b in new[] { "hud_btn_shop", "deco_tab_squirrel", "deco_nutbowl_icon", "deco_confirm_yes", "hud_close", "hud_btn_back" })
			p.Tap(b, 2f);
		p.Run("tap " + p.Where(box.name), "wait 8");
		p.Tap("tab_deco", 1);
		p.Run("drag " + p.Gui("item_deco_nutbowl") + " " + p.Where(box.name + "/eq_food"), "wait 1");
		p.Tap("hud_btn_achievements", 2f);
		p.Tap(((ActionCounter)UnityEngine.Object.FindObjectOfType(typeof(ActionCounter))).achievements[0].counts[0].text, 2f);
		p.Tap("hud_close", 2f);
		Assert.Equal("deco_nutbowl", box.equipments[1].decoID);
		string saved = Saved();

		Assert.Contains("SAVE!!!", p.Run("pause"));
		// The file is read as UTF-16, and everything after its first character is the ciphertext;
		// the animal's name must show only after decryption.
		string file = File.ReadAllText(Game.GetPath(Savegame.instance.savegameName), System.Text.Encoding.Unicode);
		RC4Engine rc4 = new RC4Engine(Savegame.instance.savegameKey);
		rc4.CryptedText = file.Substring(1);
		rc4.Decrypt();
		Assert.DoesNotContain(name, file);
		Assert.Contains(name, rc4.InClearText);

		// Built on p's folder, this run loads p's save, so its Saved text must equal the one taken
		// before the pause.
		Play q = new Play(p.dataDir).ToPlay();
		Assert.Equal(saved, Saved());
		Assert.Equal(name, box.animal.animalName);
		// An answer without "no object" means the bought bowl model was placed back in the box.
		Assert.DoesNotContain("no object", q.session.Execute("where " + box.name + "/eq_food/deco_nutbowl_model(Clone)"));
		Assert.False(Tutorial.isActive);
		// leaving play saves too
		Game.SetNextState(Game.GameState.start);
		Assert.Contains("SAVE!!!", q.Run("wait 1"));
		Assert.DoesNotContain("Exception", p.log + q.log);
	}

	// a phone pauses the app before it ends: the day closed before quitting is kept
	[Fact]
	public void QuitKeepsTheClosedDay()
	{
		Play p = new Play().ToPlay();
		// The tutorial is set ahead and the day's popup is shown directly; closing the tutor popup
		// and then the day's popup ends the day before the quit.
		p.Call(() => { Tutorial.SetState(7); HUD.ShowPopup(PopupType.clockout); });
		p.Tap("hud_tutor_close");
		p.Tap("hud_close");
		int coins = Store.IngameStore.coins;
		p.Run("quit");
		// Day 2 and unchanged coins after the reload show that the ended day was saved before
		// quitting.
		new Play(p.dataDir).ToPlay();
		Assert.Equal(2, DayManager.numDays);
		Assert.Equal(coins, Store.IngameStore.coins);
	}

	// on a restart the clipboard step zooms into the box before its marker is placed
	[Fact]
	public void ARestartAtTheClipboardStepMarksTheClipboard()
	{
		Play p = new Play().ToPlay();
		p.Tap("hud_tutor_close", 2f);
		p.Tap("hud_tutor_close", 1f);
		// The quit comes right after the food drag, while the tutorial is at its clipboard step.
		p.Run("drag " + p.Gui("item_food") + " " + p.Where("box_squirrel_0/eq_food"), "wait 2", "quit");
		Play q = new Play(p.dataDir).ToPlay();
		Assert.Equal(2, Tutorial.actState);
		q.Tap("hud_tutor_close", 1.5f);
		Near(q.Gui("tutorial_marker"), q.Where("box_squirrel_0/clipboard"));
	}

	[Fact]
	public void TutorialRunsFromItsFirstPopupToItsEnd()
	{
		Play p = new Play().ToPlay();
		p.Gui(LocaManager.GetString("TUT_WELCOME"));
		Assert.False(Drawn("hud_btn_back"));
		p.Tap("hud_tutor_close", 2f);
		Assert.Equal(1, Tutorial.actState);
		Assert.True(Inventory.GetItemData("food").highlight);
		p.Tap("hud_tutor_close", 1.5f);
		Near(p.Gui("tutorial_marker"), p.Gui("tab_std_active"));
		p.Run("drag " + p.Gui("item_food") + " " + p.Where("box_squirrel_0/eq_food"), "wait 2");
		Assert.Equal(2, Tutorial.actState);
		p.Tap("hud_tutor_close", 1.5f);
		Near(p.Gui("tutorial_marker"), p.Where("box_squirrel_0/clipboard"));
		p.Run("tap " + p.Where("box_squirrel_0/clipboard"), "wait 1");
		p.Tap("hud_close", 2f);
		Assert.Equal(3, Tutorial.actState);
		// Closing the clipboard's card sets ParkManager.newAnimal to specialAnimals[0], the animal
		// the transporter later brings into box 1.
		Assert.Equal(AnimalData.instance.specialAnimals[0], ParkManager.newAnimal);
		p.Tap("hud_tutor_close", 1.5f);
		Near(p.Gui("tutorial_marker"), p.Gui("hud_btn_transporter"));
		Assert.True(Drawn("hud_btn_back") && !Drawn("hud_btn_shop"));
		p.Tap("hud_btn_transporter", 3f);
		p.Gui(AnimalData.instance.specialAnimals[0].name);
		p.Tap("hud_close", 2f);
		Assert.Equal(AnimalData.instance.specialAnimals[0].name, Play.Box(1).animal.animalName);
		Assert.Equal(5, Tutorial.actState);
		// After the animal moves in, step 5 has an adoption request open, which the zoo button
		// then answers.
		Assert.True(ParkManager.IsRequestActive());
		p.Tap("hud_tutor_close", 1.5f);
		Near(p.Gui("tutorial_marker"), p.Gui("hud_btn_zoo"));
		p.Tap("hud_btn_zoo", 2f);
		// the tutorial waits for the adoption: no "no" that would leave it without a request
		p.Gui("hud_adoption_yes");
		Assert.False(Drawn("hud_adoption_no"));
		p.Tap("hud_adoption_yes", 2f);
		p.Tap("hud_close", 2f);
		Assert.Equal(LocaManager.GetString("TUT_DONE"), Tutorial.actText);
		p.Tap("hud_tutor_close", 2f);
		Assert.False(Tutorial.isActive);
		p.Gui("hud_btn_shop");
		Assert.Contains("Action: tutorialDone", p.log);
	}

	[Fact]
	public void CameraZoomsToTransporterAndBoxScrollsInBoundsAndPinches()
	{
		Play p = PlayTutorial(false);
		p.Tap("hud_btn_back", 2f);
		Assert.Equal(CamState.free, CamControl.state);
		// the transporter itself tapped in the tutorial's transporter step: the tutorial goes on as from its button
		p.Run("tap " + p.Where("transporter(Clone)"), "wait 1.2");
		Assert.Equal(CamState.transporter, CamControl.state);
		// The camera must sit within 0.01 of the transporter's camTarget.
		Assert.True(Vector3.Distance(ParkManager.transporter.camTarget.transform.position, CamControl.GetPosition()) < 0.01f);
		p.Run("wait 2");
		p.Tap("hud_close", 2f);
		// Closing the card after the direct tap leaves the tutorial at step 5, the same step the
		// button path reaches in the tutorial test.
		Assert.Equal(5, Tutorial.actState);
		foreach (string b in new[] { "hud_tutor_close", "hud_btn_zoo", "hud_adoption_yes", "hud_close", "hud_tutor_close", "hud_btn_back" })
			p.Tap(b, 3f);
		AnimalBox box = ParkManager.instance.houses[0].boxes.First(b => b.animal != null);
		p.Run("tap " + p.Where(box.name), "wait 1.2");
		Assert.Equal(CamState.box, CamControl.state);
		Assert.Equal(box, ParkManager.actAnimalBox);
		Assert.True(Vector3.Distance(box.camPosition.transform.position, CamControl.GetPosition()) < 0.01f);
		p.Tap("hud_btn_back", 2f);
		Assert.Equal(CamState.free, CamControl.state);
		Assert.Null(ParkManager.actAnimalBox);

		CamControl cam = CamControl.instance;
		float x = CamControl.GetPosition().x, h = CamControl.GetPosition().y;
		// the ground under one of the drag's 12 moves, times the sensitivity, is a moving frame's step; the glide adds fewer than 15
		System.Func<float, float> ground = sx => { Ray r = Camera.main.ScreenPointToRay(new Vector3(sx, 368f, 0f)); return (r.origin - r.origin.y / r.direction.y * r.direction).x; };
		// ground casts a ray through screen point (sx, 368) to the plane y = 0 and returns its x;
		// g is the world distance of one of the 12 moves. If ground(500) - ground(400) is 6, g is
		// 0.5, and with sensitivity 1 the camera must move between 5 and 13.5.
		float g = (ground(500f) - ground(400f)) / 12f;
		p.Run("drag 500 400 400 400", "wait 2");
		Assert.InRange(CamControl.GetPosition().x - x, 10f * g * cam.sensitivity, 27f * g * cam.sensitivity);
		for (int i = 0; i < 5; i++)
			p.Run("drag 900 400 100 400", "drag 500 100 500 700");
		p.Run("wait 2");
		Vector3 pos = CamControl.GetPosition();
		Assert.True(pos.x <= cam.moveRect.xMax && pos.x > cam.moveRect.xMax - 2f && pos.z <= cam.moveRect.yMax && pos.z > cam.moveRect.yMax - 2f, pos.ToString());
		// One pinch lowers the camera by more than a unit; five more stop it exactly at
		// moveHeight.x.
		p.Run("pinch 200", "wait 1");
		Assert.True(CamControl.GetPosition().y < h - 1f);
		for (int i = 0; i < 5; i++)
			p.Run("pinch 400");
		Assert.Equal(cam.moveHeight.x, CamControl.GetPosition().y);
	}

	[Fact]
	public void TransporterArrivesOpensShowsTheCardAndTheAnimalMovesIn()
	{
		Play p = PlayTutorial(true);
		// After the full tutorial, the active box is the one emptied by the adoption.
		AnimalBox empty = ParkManager.actAnimalBox;
		empty.SetCleaned(true);	// cleaning has its own test
		// The 30 second wait after leaving the box lets the next transporter become ready.
		p.Tap("hud_btn_back", 30f);
		AnimalInfo a = ParkManager.newAnimal;
		Assert.True(a != null && a.ready);
		p.Tap("hud_btn_transporter", 3f);
		Assert.Equal(CamState.transporter, CamControl.state);
		p.Gui(a.name);
		p.Tap("hud_close", 3f);
		Assert.Null(ParkManager.newAnimal);
		// Closing the card moves the animal into the emptied box, makes that box active and
		// removes the transporter.
		Assert.Equal(a.name, empty.animal.animalName);
		Assert.Equal(empty, ParkManager.actAnimalBox);
		Assert.True(ParkManager.transporter == null);
	}
}
