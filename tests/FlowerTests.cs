/*
 * Plays Level02 through GameTest's OpenLevel and checks three things: how a sheep eating its
 * flower grows wool, how a wool cap splits one flower between two sheep, and how the eat-speed
 * consumable spends its stock and speeds up eating. Place moves a sheep and runs two frames so the
 * game can react to the new position. Button builds the consumable's UI in code, and Click calls
 * the same two methods a press does. Each test reads its results from the sheep's State, its Wool
 * component and IOManager.PlayerStatistics.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlowerTests : GameTest
{
	/// <summary>
	/// Looks the flower up anew on each read; tests keep the result in a local, and once the flower
	/// is eaten that local compares equal to null, as a destroyed Unity object does.
	/// </summary>
	static Flower TheFlower { get { return Object.FindObjectOfType<Flower>(); } }

	static void Place(Sheep sheep, Vector3 at)
	{
		sheep.transform.position = at;
		Host.Frames(2);
	}

	[Fact]
	public void ASheepEatsTheFlowerGrowsWoolAndTheFlowerWoolCountsInTheScore()
	{
		// One sheep only, so bringing it to the fold ends the level with every sheep and the
		// single flower collected, which is why the perfect-level bonus appears in the expected
		// wool below.
		OpenLevel("Level02", 1);
		var sheep = AllSheep[0];
		var flower = TheFlower;
		Place(sheep, flower.transform.position);
		Assert.Equal(Sheep.SheepState.EATING, sheep.State);

		// Allows eating at most 180 frames, three seconds at the 60 frames per second that
		// GameTest's Seconds assumes.
		Assert.True(Host.RunUntil(() => flower == null, 180));
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, sheep.State);
		// LevelEndTests expects 100 wool from each sheep that ate nothing, so the flower accounts
		// for the extra 10 here.
		Assert.Equal(110, sheep.GetComponent<Wool>().currentWool);
		Place(sheep, GoalSegment.Instance.FoldLocation);

		Assert.Equal(1, IOManager.PlayerStatistics.GetCollectedFlowerCount("Level02"));
		Assert.Equal(110 + ScoreModifiers.sheepBonusWool + ScoreModifiers.perfectLevelBonusWool, IOManager.PlayerStatistics.Wool);
	}

	[Fact]
	public void AtTheWoolCapASheepRollsUpAndLeavesTheRestOfTheFlowerToTheNext()
	{
		OpenLevel("Level02", 2);
		var flower = TheFlower;
		var first = AllSheep[0];
		// With the cap lowered to 104, the first sheep takes only 4 of the flower's 10, rolls up
		// as a ball and leaves the flower standing; the second sheep then gets the remaining 6 and
		// reaches 106.
		first.GetComponent<Wool>().woolCap = 104;
		Place(first, flower.transform.position);
		Seconds(2);

		Assert.Equal(Sheep.SheepState.ROLLING, first.State);
		Assert.Equal(Tags.BALL, first.tag);
		Assert.Equal(104, first.GetComponent<Wool>().currentWool);
		Assert.True(flower != null);

		Place(AllSheep[1], flower.transform.position);
		Seconds(2);
		Assert.True(flower == null);
		Assert.Equal(106, AllSheep[1].GetComponent<Wool>().currentWool);
		Assert.Empty(Errors);
	}

	/// <summary>The in-level button with its icon, as the level's UI holds them.</summary>
	static EatSpeedConsumable Button(int stock)
	{
		// Stock is added before the component exists; the label and visibility are expected to
		// reflect it after the single frame at the end of this helper.
		IOManager.PlayerStatistics.AddConsumable(ConsumableTypes.EatSpeed, stock);
		var go = new GameObject("EatSpeed");
		var button = go.AddComponent<EatSpeedConsumable>();
		button.buttonText = Scenes.Add<Text>("Text", go.transform);
		go.AddComponent<EventTrigger>();
		var icon = go.AddComponent<ConsumableIconController>();
		icon.fillingOut = Scenes.Add<RawImage>("Fill", go.transform).gameObject;
		// The fill's uvRect height is what the eat-speed test reads as the boost's remaining
		// share.
		icon.fillingOut.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		icon.backgroundObject = Scenes.Add<Image>("Background", go.transform).gameObject;
		icon.emptySheep = new GameObject("EmptySheep");
		icon.consumableEatCircle = Scenes.Add<ParticleSystem>("Circle").gameObject;
		icon.consumableEatParticle = Scenes.Add<ParticleSystem>("Particles").gameObject;
		icon.defaultBackground = new Sprite();
		icon.selectedBackground = new Sprite();
		icon.startPointImage = 1;
		// One frame lets the new components run before any test reads them.
		Host.Frame();
		return button;
	}

	/// <summary>What the button's click calls.</summary>
	static void Click(EatSpeedConsumable button)
	{
		button.GetComponent<ConsumableIconController>().ClickConsumable();
		button.UseConsumable();
	}

	[Fact]
	public void EatSpeedSpendsTheStockSpeedsUpEatingAndHidesWhenEmpty()
	{
		OpenLevel("Level02", 1);
		var button = Button(2);
		var icon = button.GetComponent<ConsumableIconController>();
		Assert.Equal("Eat faster: 2", button.buttonText.text);

		Click(button);
		Assert.Equal(1, IOManager.PlayerStatistics.Consumables[(int)ConsumableTypes.EatSpeed]);
		Assert.Equal("Eat faster: 1", button.buttonText.text);
		// While a boost runs, the button's EventTrigger is off, so it cannot be pressed again
		// until the boost ends.
		Assert.False(button.GetComponent<EventTrigger>().enabled);
		Assert.True(icon.emptySheep.activeSelf && icon.consumableEatCircle.particleSystem.isPlaying);
		var flower = TheFlower;
		Place(AllSheep[0], flower.transform.position);
		// 90 frames: with the boost this is enough to finish a flower that the plain test allows
		// up to 180 frames for.
		Seconds(1.5f);
		Assert.True(flower == null);
		// About halfway through the boost, the fill height is near one half.
		Assert.InRange(icon.fillingOut.GetComponent<RawImage>().uvRect.height, 0.4f, 0.6f);

		// 3.5 seconds after the click in all, the boost has ended: the trigger is back and the
		// empty-sheep icon is gone.
		Seconds(2);
		Assert.True(button.GetComponent<EventTrigger>().enabled);
		Assert.False(icon.emptySheep.activeSelf);
		Assert.True(button.gameObject.activeSelf);
		Click(button);
		Seconds(3.5f);
		// The second use spends the last unit, and once its boost has run, the button hides.
		Assert.False(button.gameObject.activeSelf);
		Assert.Equal(0, IOManager.PlayerStatistics.Consumables[(int)ConsumableTypes.EatSpeed]);
	}

	[Fact]
	public void ASecondUseWithinTheBoostGetsItsWholeBoost()
	{
		OpenLevel("Level02", 1);
		var button = Button(2);
		int resets = 0;
		// Counts OnResetFlowerTimer raises, which this test treats as the ends of boosts.
		LevelEvents.NoArgumentAction reset = () => resets++;
		LevelEvents.OnResetFlowerTimer += reset;
		button.UseConsumable();
		// Uses come at 0 and 2 seconds. There is no reset by 4.5 s but one by 5.5 s, so the second
		// use runs a whole boost of its own from 2 s, and only one end is raised.
		Seconds(2);
		button.UseConsumable();
		Seconds(2.5f);
		Assert.Equal(0, resets);
		Seconds(1);
		// LevelEvents is static, so the handler is removed before asserting, or it would outlive
		// this test.
		LevelEvents.OnResetFlowerTimer -= reset;
		Assert.Equal(1, resets);
	}

	[Fact]
	public void WithoutStockTheButtonHidesAndUseDoesNothing()
	{
		OpenLevel("Level02", 1);
		var button = Button(0);
		// With zero stock the button is hidden as soon as it is built.
		Assert.False(button.gameObject.activeSelf);

		button.UseConsumable();
		// Using with no stock leaves the count at 0 rather than going negative.
		Assert.Equal(0, button.GetAmount());
		Assert.Equal(0, IOManager.PlayerStatistics.Consumables[(int)ConsumableTypes.EatSpeed]);
		Assert.Equal("Eat faster: 0", button.buttonText.text);
	}
}
