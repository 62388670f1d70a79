/*
 * Exercises Zeus's lightning power through its cooldown icon. Each case opens a level with Zeus at
 * a chosen tier and the icon wired up, then selects the power by clicking the icon. It fakes
 * touches at world points and advances time. The tests then check selection, strike effects on
 * sheep and objects, cooldown length per tier, and the charge display. The power's tier comes from
 * player statistics, so OpenWithZeus sets it before the level opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZeusPowerTests : GameTest
{
	/// <summary>A level holding Zeus's power (cooldowns 10, 6, 3 s) and its icon, with Zeus at the given tier.</summary>
	static ZeusPower OpenWithZeus(int tier)
	{
		// Set before OpenLevel so the level starts at this tier, and tier 0 is expected to disable
		// the power and remove its icon.
		IOManager.PlayerStatistics.GodPowers = new List<GodPower> { new GodPower(God.Zeus, tier) };
		// Builds the normal scene, then adds the icon with each object and sprite field it uses.
		Host.SceneBuilder = scene =>
		{
			Scenes.Build(scene);
			var icon = Scenes.Add<ZeusPowerIconController>("ZeusWithCooldownGUI");
			icon.chargeObject = Scenes.Add<RawImage>("Charge", icon.transform).gameObject;
			icon.chargeObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
			icon.glowObject = Scenes.Add<Image>("Glow", icon.transform).gameObject;
			icon.backgroundObject = Scenes.Add<Image>("Background", icon.transform).gameObject;
			icon.ringGlow = new GameObject("RingGlow");
			icon.lightningBall = new GameObject("LightningBall");
			icon.defaultBackground = new Sprite();
			icon.selectedBackground = new Sprite();
		};
		OpenLevel();
		return ZeusPower.Instance;
	}

	static ZeusPowerIconController Icon { get { return Object.FindObjectOfType<ZeusPowerIconController>(); } }

	static void Tap(Vector3 world, TouchPhase phase = TouchPhase.Began)
	{
		// Converts the world point to screen space through the main camera, makes it the only
		// touch, and runs one frame so the power sees it.
		Input.touches = new[] { new Touch { position = Camera.main.WorldToScreenPoint(world), phase = phase } };
		Host.Frame();
	}

	[Fact]
	public void ChargedIconSelectsLightningAndATapScorchesThrowsAndDestroys()
	{
		var zeus = OpenWithZeus(1);
		var icon = Icon;
		var sheep = AllSheep[0];
		var rock = Scenes.Add<DestroyableObjectWithSound>("Rock");
		rock.gameObject.AddComponent<BoxCollider>();
		// The rock is 0.7 units from the sheep and 0.4 from the tap point, close enough to be
		// destroyed by the strike.
		rock.transform.position = sheep.transform.position + new Vector3(0.7f, 0, 0);
		Assert.True(icon.glowObject.activeSelf);

		icon.ClickGodPower();
		Assert.True(zeus.selected && icon.lightningBall.activeSelf);
		Assert.Same(icon.selectedBackground, icon.backgroundObject.GetComponent<Image>().sprite);
		Tap(sheep.transform.position + new Vector3(0.3f, 0, 0));
		Tap(sheep.transform.position + new Vector3(0.3f, 0, 0), TouchPhase.Ended);
		// No Wind object means the tap did not also count as a swipe.
		Assert.Empty(Object.FindObjectsOfType<Wind>());
		Seconds(0.35f);

		Assert.False(zeus.selected || icon.lightningBall.activeSelf || icon.glowObject.activeSelf);
		Assert.NotNull(GameObject.Find("ScorchmarkGroundSprite(Clone)"));
		Assert.NotNull(GameObject.Find("Bolt(Clone)"));
		Assert.True(rock == null);
		Assert.True(sheep.GetComponent<DestroyableSheep>().isScorched);
		Assert.Same(sheep.GetComponent<DestroyableSheep>().ScorchedTexture, sheep.meshResources.woolRenderer.material.mainTexture);
		Assert.Equal(Sheep.SheepState.SWIPED, sheep.State);
		// The tap lands at +0.3 on x, so a sheep thrown away from it moves toward negative x.
		Assert.True(sheep.rigidbody.velocity.x < -1);
		Seconds(5);
		// Five seconds into tier 1's ten-second cooldown, the charge image is about half filled.
		Assert.InRange(icon.chargeObject.GetComponent<RawImage>().uvRect.height, 0.5f, 0.6f);
		Seconds(5);
		Assert.True(icon.glowObject.activeSelf);
	}

	[Fact]
	public void HigherTiersCoolDownFasterAndStrikeWider()
	{
		// Each row holds tier, cooldown right after a strike, and whether a sheep 1.2 units from
		// the tap is scorched, for example tier 3 keeps 6 s but now reaches it.
		foreach (var t in new[] { new[] { 1, 10, 0 }, new[] { 2, 6, 0 }, new[] { 3, 6, 1 }, new[] { 5, 3, 1 } })
		{
			var zeus = OpenWithZeus(t[0]);
			var sheep = AllSheep[0];
			Icon.ClickGodPower();
			Tap(sheep.transform.position + new Vector3(1.2f, 0, 0));
			Assert.Equal(t[1], zeus.timeUntilReady);
			Seconds(0.35f);
			Assert.Equal(t[2] == 1, sheep.GetComponent<DestroyableSheep>().isScorched);
		}
	}

	[Fact]
	public void WithoutZeusTier1ThePowerAndItsIconAreOff()
	{
		var zeus = OpenWithZeus(0);
		Assert.False(zeus.enabled);
		Assert.Null(GameObject.Find("ZeusWithCooldownGUI"));
	}

	[Fact]
	public void OnlyAFreshTapWhileSelectedAndChargedStrikes()
	{
		var zeus = OpenWithZeus(1);
		var icon = Icon;
		var at = AllSheep[0].transform.position;
		Tap(at);
		icon.ClickGodPower();
		// An earlier tap while unselected and a Moved touch while selected should both leave the
		// power charged.
		Tap(at, TouchPhase.Moved);
		Assert.True(zeus.timeUntilReady <= 0);
		// A second click deselects and restores the glow and default background.
		icon.ClickGodPower();
		Assert.False(zeus.selected);
		Assert.True(icon.glowObject.activeSelf);
		Assert.Same(icon.defaultBackground, icon.backgroundObject.GetComponent<Image>().sprite);

		icon.ClickGodPower();
		Tap(at);
		Assert.Equal(10, zeus.timeUntilReady);
		// While cooling down, the click and tap leave the power unselected, and only ResetCooldown
		// lets one click select it again.
		icon.ClickGodPower();
		Tap(at);
		Assert.False(zeus.selected);
		zeus.ResetCooldown();
		icon.ClickGodPower();
		Assert.True(zeus.selected);
	}
}
