/*
 * Checks the smaller scripts of the park scene from a started host: season dates, click raycasts,
 * the rate tester scene, locale fallback, quality levels, online state and fonts, drop zones, the
 * snowglobe, audio fade, shadows and particle lifetimes. Park returns a Play on the start screen
 * after the intro, and Obj finds a live object by name or gives null. Tests that need an object
 * before play poll with short waits until it exists.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the start and the smaller scripts of the park scene
public class SmallTests
{
	// the park's start screen, after the intro
	static Play Park() { Play p = new Play(); p.Run("wait 8"); return p; }
	static GameObject Obj(string _name) { return Engine.objects.FirstOrDefault(g => g.name == _name); }
	/// <summary>
	/// Splitting yields one more part than there are matches: "a x b x" split on "x" gives three
	/// parts, so the count is two.
	/// </summary>
	static int Count(string _log, string _s) { return _log.Split(_s).Length - 1; }

	[Fact]
	public void SeasonsAnswerForTheDate()
	{
		DateTime today = DateTime.Today;
		// asked before any season manager has set the date
		new Play();
		SeasonManager.UpdateDate();
		Assert.Equal(today.Day, SeasonManager.actDate.day);
		Play p = Park();
		Assert.InRange(new DateTime(SeasonManager.actDate.year, SeasonManager.actDate.month, SeasonManager.actDate.day), today, DateTime.Today);
		Assert.True(SeasonManager.IsSeasonActive(Season.christmas));
		Assert.False(SeasonManager.IsSeasonActive(Season.easter));
		// a season manager that overrides the date
		Func<Season, int, int, int, bool> on = (s, y, m, d) => {
			SeasonManager sm = new GameObject("season").AddComponent<SeasonManager>();
			sm.useOverrideDate = true; sm.season = s; sm.overrideDate = new GameTime { year = y, month = m, day = d };
			// Each call adds a manager with its own override date and runs one short frame so that
			// the date takes effect.
			p.Run("wait 0.04");
			return SeasonManager.IsSeasonActive(s);
		};
		// Each expected value pairs with the call in the same place: easter is off on 2013-04-18
		// and on a day later; christmas is off on 2013-11-30 and on from 2013-12-01.
		Assert.Equal(new[] { false, false, false, true, true, true, false, true, true },
			new[] { on(Season.easter, 2012, 12, 30), on(Season.easter, 2013, 3, 30), on(Season.easter, 2013, 4, 18), on(Season.easter, 2013, 4, 19),
				on(Season.easter, 2013, 5, 1), on(Season.easter, 2014, 1, 1), on(Season.christmas, 2013, 11, 30), on(Season.christmas, 2013, 12, 1), on(Season.christmas, 2014, 2, 1) });
		Assert.False(SeasonManager.IsSeasonActive(Season.easter));
	}

	[Fact]
	public void ClickRayCastClicksOncePerMouseClickOrTap()
	{
		Play p = Park();
		string[] at = p.Where("signpost").Split(' ');
		// Where gives y from the top, while the mouse takes it from the bottom, so y is flipped;
		// the point lies 15 pixels above the signpost's spot.
		Vector2 m = new Vector2(int.Parse(at[0]), Screen.height - int.Parse(at[1]) + 15);
		// a mouse without touches, then a tap (a touch and the mouse)
		string log = "";
		foreach (bool down in new[] { true, false })
		{
			Input.touches = new Touch[0];
			Input.mousePosition = m;
			Input.SetMouseButton(down, down, !down);
			// The first frame presses the mouse with no touches and the second releases it; the
			// pair must click once.
			log += p.Call(() => Engine.Frame(HostSession.frameTime));
		}
		Assert.Equal(1, Count(log, "clicked on object with click behavior zoom to"));
		Assert.Equal(1, Count(p.Run("tap " + m.x + " " + (Screen.height - m.y)), "clicked on object with click behavior zoom to"));
	}

	[Fact]
	public void RateMyAppTesterOpensTheReviewPage()
	{
		Play p = new Play(null, 3);
		p.Run("wait 0.1");
		string log = p.Run("tap " + p.Gui("rate my app status: click to show rate popup"));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=host.park.free", log);
		p.Gui("rate my app status: review page opened");
	}

	[Fact]
	public void LocaleFallsBackToEnglishAndFillsTexts()
	{
		CultureInfo old = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Assert.Contains("SetLocale: en (requested locale was: )", Park().log);
			CultureInfo.CurrentCulture = new CultureInfo("de-AT");
			Play p = Park();
			Assert.Contains("GetFallbackLanguage(de-at): de", p.log);
			// de-at falls back to de, yet the locale that is set is en.
			Assert.Contains("SetLocale: en (requested locale was: de-at)", p.log);
			// A missing key returns its full Default-section name with a prefix instead of null.
			Assert.Equal("UNKNOWN_LOCA_Default.NO_SUCH_TEXT", LocaManager.GetString("NO_SUCH_TEXT"));
			Assert.Contains("Text btnStoreStartText Store", p.Run("screen"));
		}
		finally { CultureInfo.CurrentCulture = old; }
	}

	[Fact]
	public void QualityFollowsMemoryAndScreen()
	{
		Play p = new Play();
		// Memory picks the expected level: under 400 gives low, otherwise mid is medium; high adds
		// a step at 800, so 600 gives medium for both.
		string mid = SystemInfo.systemMemorySize < 400 ? "low" : "medium", high = SystemInfo.systemMemorySize < 400 ? "low" : SystemInfo.systemMemorySize < 800 ? "medium" : "high";
		Assert.Contains("SetQualityLevel(" + mid + ")", p.log);
		Screen.width = 640; Screen.height = 480;
		// Reloading scene 0 runs the quality setter again; at 640 x 480 it must choose low
		// whatever the memory.
		Assert.Contains("QualitySetter: SetQualityLevel(low)", p.Call(() => Engine.LoadScene(0)));
		Screen.width = 2048; Screen.height = 1536;
		Assert.Contains("QualitySetter: SetQualityLevel(" + high + ")", p.Call(() => Engine.LoadScene(0)));
	}

	[Fact]
	public void OfflineShowsOfflineObjectsAndStoreStrings()
	{
		Play p = new Play();
		while (Obj("OnlineTester") == null)
			p.Run("wait 0.03");
		bool? called = null;
		OnlineTester.AddCallback(o => called = o);	// before the tester's Start
		p.ToPlay();
		Assert.True(Obj("online_banner").activeSelf);
		Assert.DoesNotContain("offline_hint", p.Run("screen"));
		Assert.Contains("OnlineTester: now offline", p.Run("network off"));
		// Going offline calls the callback with false and hides the banner.
		Assert.False(called);
		Assert.False(Obj("online_banner").activeSelf);
		Assert.Contains("Text offline_hint You are offline.", p.Run("screen"));
		Store.IngameStoreUI.Show();
		string screen = p.Run("wait 1", "screen");
		// While offline, the store shows dashes for the price and disables buying.
		Assert.Contains("Text btnBuyText ---", screen);
		Assert.Contains("Button btnBuy (disabled)", screen);
		Text header = Obj("storeHeader").GetComponent<Text>();
		Assert.Equal(LocaManager.GetString("STORE_HEADER"), header.text);
		Assert.Equal("font_bold", header.font.name);
		// a font id that no set has takes the first set
		FontManager fonts = (FontManager)UnityEngine.Object.FindObjectOfType(typeof(FontManager));
		fonts.fontsets = new[] { new FontSet { id = "first", fontStd = new Font("std_1"), fontBold = new Font("bold_1"), fontCounter = new Font("counter_1") }, fonts.fontsets[0] };
		FontManager.SetLocaChars("abc", "none");
		Assert.Equal("bold_1", FontManager.GetFont(FontType.bold).name);
		Assert.DoesNotContain("offline_hint", p.Run("network on", "screen"));
		Assert.True(called);
		Assert.True(Obj("online_banner").activeSelf);
	}

	[Fact]
	public void DropZonesGiveWeightedPointsInsideRotatedZones()
	{
		Play p = Park();
		Assert.Null(Obj("dropzone_pond"));
		// meadow: 20 x 10 at (0, 0, 12); pond: 30 x 10 at (40, 0, 0) turned by 30 degrees
		Func<Vector3, bool> inRot = v => { Vector3 l = Quaternion.Euler(0f, -30f, 0f) * (v - new Vector3(40f, 0f, 0f)); return Mathf.Abs(l.x) <= 15.01f && Mathf.Abs(l.z) <= 5.01f; };
		Func<Vector3, bool> inMeadow = v => Mathf.Abs(v.x) <= 10.01f && Mathf.Abs(v.z - 12f) <= 5.01f;
		for (int i = 0; i < 50; i++)
			Assert.True(inRot(DropZoneManager.GetDropPosition("pond")));
		Vector3[] all = Enumerable.Range(0, 500).Select(i => DropZoneManager.GetDropPosition()).ToArray();
		Assert.All(all, v => Assert.True(inRot(v) || inMeadow(v)));
		// The range 260 to 340 is centred on 300 of the 500 draws, a 60 percent share for the
		// pond.
		Assert.InRange(all.Count(inRot), 260, 340);
		Assert.Contains("Error: GetDropPosition: DropZone \"none\" not found!", p.Call(() => Assert.Equal(Vector3.zero, DropZoneManager.GetDropPosition("none"))));
	}

	[Fact]
	public void SnowglobeSnowsOnAShakeThenFades()
	{
		Play p = Park();
		ParticleSystem snow = Obj("Snowglobe").GetComponent<ParticleSystem>();
		Assert.True(snow.emission.enabled);
		p.Run("wait 16");
		Assert.False(snow.emission.enabled);
		// An x acceleration of 0.3 counts as a shake and restarts the snow for less than two
		// seconds; the Space key does the same.
		Input.acceleration = new Vector3(0.3f, 0f, 0f);
		p.Run("wait 0.1");
		Assert.True(snow.emission.enabled);
		p.Run("wait 2");
		Assert.False(snow.emission.enabled);
		p.Run("key Space");
		Assert.True(snow.emission.enabled);
		p.Run("wait 2");
		Assert.False(snow.emission.enabled);
	}

	[Fact]
	public void SmallPartsOfTheParkScene()
	{
		Play p = new Play();
		while (Obj("Ambience") == null)
			p.Run("wait 0.03");
		AudioSource ambience = Obj("Ambience").GetComponent<AudioSource>();
		p.Run("wait 1");
		// One second into the fade, the volume is near half of 0.8; after 2.1 seconds it is 0.8
		// and the fade component is gone.
		Assert.InRange(ambience.volume, 0.35f, 0.45f);
		p.Run("wait 1.1");
		Assert.Equal(0.8f, ambience.volume);
		Assert.True(ambience.GetComponent<AutoAudioFadeIn>() == null);
		Assert.Null(Obj("ScreenshotTool"));
		Assert.Contains("OpenURL: https://facebook.example.com/park", p.Call(Facebook.Show));
		Assert.False(Obj("HeadTracker").GetComponent<HeadTracker>().enabled);
		Assert.Equal(Obj("LookAt").transform.position, HeadTracker.GetLookatPosition());
		Transform dog = Obj("dog").transform;
		dog.position = new Vector3(6f, 0f, 1f);
		dog.rotation = Quaternion.Euler(0f, 70f, 0f);
		p.Run("wait 0.1");
		// One frame after the dog moves, its shadow takes dog_back's position and the dog's
		// rotation.
		Assert.Equal(Obj("dog_back").transform.position, Obj("Shadow").transform.position);
		Assert.Equal(dog.rotation, Obj("Shadow").transform.rotation);
		GameObject fx = Game.InstantiateParticleEffect("fx_stars");
		p.Run("wait 0.5");
		Assert.True(fx != null);
		p.Run("wait 0.6");
		Assert.True(fx == null);
		// the transporter's horn is an animation event that AnimationEvents plays
		p.ToPlay();
		ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[1]);
		p.Run("wait 1");
		// Once the accommodation is declined, the sound event must log within 2.5 seconds.
		ParkManager.OnAccommodationAccepted(false);
		Assert.Contains("OnPlaySound", p.Run("wait 2.5"));
	}
}
