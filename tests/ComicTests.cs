/*
 * Tests the comic scenes. The intro comic fills its texts from localization, fades panels one at a
 * time and is paused, skipped and resumed through its animator speed, then loads Level01 through
 * the loading screen. A second comic is built in code to test the Zeus reward: on the first visit
 * the player gets Zeus, the progress is saved and the shop is flagged to open; a later visit only
 * returns to the world map.
 */
using SmartLocalization;
using UnityEngine;
using Xunit;

public class ComicTests : GameTest
{
	static string Text(string key) { return LanguageManager.Instance.GetTextValue(key); }

	/// <summary>
	/// Reads the alpha of the panel's material: 0 while hidden and 1 once fully faded in.
	/// </summary>
	static float Alpha(FadeSequence.FadeObject fade) { return fade.gameObject.renderer.material.color.a; }

	[Fact]
	public void IntroComicFillsTextsFadesPanelsInOrderPausesAndGoesToLevel01()
	{
		Application.LoadLevel(LevelNames.INTRO_COMIC);
		Host.Frames(2);
		var comic = Object.FindObjectOfType<ComicOneLocalization>();
		Assert.Equal(Text("Comic1Text1"), comic.text1.text);
		Assert.Equal(Text("Comic1Text5"), comic.text5.text);
		Assert.NotNull(comic.text5.text);

		var panels = comic.GetComponent<FadeSequence>();
		Assert.All(panels.fadeSequence, p => Assert.Equal(0, Alpha(p)));
		panels.FadeNext();
		Seconds(0.6f);
		// The first FadeNext has fully shown panel 0 and left panel 1 untouched.
		Assert.Equal(1, Alpha(panels.fadeSequence[0]));
		Assert.Equal(0, Alpha(panels.fadeSequence[1]));
		panels.FadeNext();
		Seconds(0.25f);
		// Only 0.25 seconds after the second call, panel 1 is partway in and panel 2 has not
		// begun.
		Assert.InRange(Alpha(panels.fadeSequence[1]), 0.3f, 0.7f);
		Assert.Equal(0, Alpha(panels.fadeSequence[2]));

		var animator = comic.GetComponent<Animator>();
		var control = comic.GetComponent<AnimatorControl>();
		control.Pause();
		Assert.Equal(0, animator.speed);
		control.Skip();
		// Skip speeds the animator past 100, and both controls put it back to 1 on Resume.
		Assert.True(animator.speed > 100);
		control.Resume();
		Assert.Equal(1, animator.speed);
		comic.GetComponent<ComicControl>().Pause();
		Assert.Equal(0, animator.speed);
		comic.GetComponent<ComicControl>().Resume();
		Assert.Equal(1, animator.speed);

		comic.GetComponent<ComicControl>().LoadLevel1();
		Host.Frame();
		// LoadLevel1 passes through the loading screen for a frame before Level01 and its
		// SheepManager come up.
		Assert.Equal(LevelNames.LOADING_SCREEN, Application.loadedLevelName);
		Host.Frames(2);
		Assert.Equal(LevelNames.LEVEL_01, Application.loadedLevelName);
		Assert.NotNull(SheepManager.Instance);
	}

	[Fact]
	public void FadeNextPastTheLastPanelOnlyLogsAnError()
	{
		Application.LoadLevel(LevelNames.INTRO_COMIC);
		Host.Frames(2);
		var panels = Object.FindObjectOfType<FadeSequence>();
		for (int i = 0; i < 4; i++)
			panels.FadeNext();
		Seconds(0.6f);

		// Calling once more than there are panels logs exactly one error and does not stop the
		// panels from reaching full alpha.
		Assert.Single(Errors);
		Assert.All(panels.fadeSequence, p => Assert.Equal(1, Alpha(p)));
	}

	[Fact]
	public void SkipThenResumeRestoresTheComicsStartingSpeed()
	{
		Application.LoadLevel(LevelNames.INTRO_COMIC);
		Host.Frame();
		var animator = Object.FindObjectOfType<AnimatorControl>().animator;
		animator.speed = 0.5f;
		// A frame runs after the speed is changed to 0.5, before Skip is called.
		Host.Frame();

		Object.FindObjectOfType<AnimatorControl>().Skip();
		Object.FindObjectOfType<AnimatorControl>().Resume();

		// Resume brings back the speed the comic had before Skip, 0.5 here, not a fixed 1.
		Assert.Equal(0.5f, animator.speed);
	}

	/// <summary>
	/// Builds a Comic2 object with an Animator, a ComicControl and a ComicTwoLocalization whose
	/// seven text fields point at child TextMeshes, then runs one frame so that the texts are
	/// filled in.
	/// </summary>
	static ComicControl ZeusComic()
	{
		ComicControl control = null;
		Host.Build(() =>
		{
			var comic = new GameObject("Comic2");
			comic.AddComponent<Animator>();
			control = comic.AddComponent<ComicControl>();
			var texts = comic.AddComponent<ComicTwoLocalization>();
			texts.text1 = Scenes.Add<TextMesh>("Text1", comic.transform);
			texts.text2 = Scenes.Add<TextMesh>("Text2", comic.transform);
			texts.text3 = Scenes.Add<TextMesh>("Text3", comic.transform);
			texts.text4 = Scenes.Add<TextMesh>("Text4", comic.transform);
			texts.text5 = Scenes.Add<TextMesh>("Text5", comic.transform);
			texts.text6 = Scenes.Add<TextMesh>("Text6", comic.transform);
			texts.text7 = Scenes.Add<TextMesh>("Text7", comic.transform);
		});
		Host.Frame();
		return control;
	}

	[Fact]
	public void ZeusComicFirstVisitGrantsZeusSavesAndOpensTheShopOnZeusTier1()
	{
		var comic = ZeusComic();
		var texts = comic.GetComponent<ComicTwoLocalization>();
		Assert.Equal(Text("Comic2Text1"), texts.text1.text);
		Assert.Equal(Text("Comic2Text7"), texts.text7.text);
		Assert.NotNull(texts.text7.text);

		comic.LoadWorldMap();
		Host.Frames(3);

		Assert.Equal(LevelNames.WORLD_MAP, Application.loadedLevelName);
		// The first visit adds Zeus at level 0 and marks the comic as completed.
		Assert.Equal(0, IOManager.PlayerStatistics.GetGodPower(God.Zeus).Level);
		Assert.True(IOManager.PlayerStatistics.HasCompletedLevel(LevelNames.ZEUS_COMIC));
		string saved = PlayerPrefs.GetString("PlayerStatistics");
		Assert.Contains("Comic2", saved);
		Assert.Contains("Zeus", saved);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.SHOW_SHOP_ON_SCENE_LOAD));
		Assert.Equal((int)God.Zeus, PlayerPrefs.GetInt(PlayerPrefsKeys.PANTHEON_HIGHLIGHT_GOD, -1));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.PANTHEON_HIGHLIGHT_GOD_TIER));
	}

	[Fact]
	public void ZeusComicLaterVisitOnlyGoesToTheWorldMap()
	{
		// Zeus is already at level 2, so the comic must neither add a second Zeus power nor reset
		// its level.
		IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Zeus, 2));
		var comic = ZeusComic();

		comic.LoadWorldMap();
		Host.Frames(3);

		Assert.Equal(LevelNames.WORLD_MAP, Application.loadedLevelName);
		Assert.Single(IOManager.PlayerStatistics.GodPowers, p => p.God == God.Zeus);
		Assert.Equal(2, IOManager.PlayerStatistics.GetGodPower(God.Zeus).Level);
		Assert.False(IOManager.PlayerStatistics.HasCompletedLevel(LevelNames.ZEUS_COMIC));
		Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.SHOW_SHOP_ON_SCENE_LOAD));
	}
}
