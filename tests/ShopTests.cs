/*
 * Builds pieces of the pantheon shop in code and checks what they show and announce: the god area
 * with its tier tree, the locked-level highlight, the consumable entry, the wool counter, the
 * glow, the wool pack and the popup. Area fills a three-tier tree and keeps the tiers in the
 * instance's array, so tests can click them and read their icons and backgrounds. Announcements
 * are caught by subscribing to the static PantheonEvents and unsubscribing before the asserts.
 * Expected texts come from LanguageManager through Text, so they follow whatever language data is
 * loaded.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Three distinct colours let the asserts tell which state each tier background is in.
	/// </summary>
	static readonly Color Base = new Color(0, 0, 1), Bought = new Color(0, 1, 0), Clicked = new Color(1, 0, 0);
	static readonly Sprite Plain = new Sprite(), Owned = new Sprite();
	/// <summary>
	/// xUnit creates a new instance for each test, so this starts empty each time; each Area call
	/// overwrites it.
	/// </summary>
	readonly PantheonGodTier[] tiers = new PantheonGodTier[3];

	static string Text(string key) { return LanguageManager.Instance.GetTextValue(key); }

	static Image Background(PantheonGodTier tier) { return tier.GetComponent<Image>(); }

	PantheonGodShopArea Area(God god)
	{
		PantheonGodShopArea area = null;
		Host.Build(() =>
		{
			area = Scenes.Add<PantheonGodShopArea>("Area", null);
			area.god = god;
			area.godNameLabel = Scenes.Add<Text>("Name", area.transform).gameObject;
			area.godFlavourLabel = Scenes.Add<Text>("Flavour", area.transform).gameObject;
			var tree = new GameObject("TierTreeBackground").transform;
			tree.parent = area.transform;
			for (int i = 0; i < 3; i++)
			{
				var image = Scenes.Add<Image>("Tier", tree);
				image.color = Base;
				var tier = tiers[i] = image.gameObject.AddComponent<PantheonGodTier>();
				tier.god = god;
				tier.tier = i + 1;
				// Costs of 100, 200 and 300 for tiers 1 to 3.
				tier.woolCost = 100 * (i + 1);
				tier.iconImage = Scenes.Add<Image>("Icon", tier.transform);
				tier.defaultTexture = Plain;
				tier.purchasedTexture = Owned;
				tier.iconBackgroundColor = Base;
				tier.iconBackgroundColorBought = Bought;
				tier.iconBackgroundColorClicked = Clicked;
			}
		});
		// One frame after building, the area has applied the player's ownership to its tiers.
		Host.Frame();
		return area;
	}

	[Fact]
	public void ShopLabelsTheGodAndAnnouncesTheTierAfterTheOwnedOneAsBuyable()
	{
		IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Zeus, 1));
		TierDetails shown = null;
		PantheonEvents.TierAction show = d => shown = d;
		PantheonEvents.OnActivateTier += show;

		var area = Area(God.Zeus);
		// Zeus is owned at tier 1, so clicking tier 2 announces the next tier to buy, and clicking
		// tier 3 then announces one that cannot be bought yet.
		tiers[1].ClickTierUpgrade();
		var next = shown;
		tiers[2].ClickTierUpgrade();
		PantheonEvents.OnActivateTier -= show;

		Assert.Equal(Text("GodNameZeus"), area.godNameLabel.GetComponent<Text>().text);
		Assert.Equal(Text("GodFlavourZeus"), area.godFlavourLabel.GetComponent<Text>().text);
		Assert.Equal(new[] { Owned, Plain, Plain }, tiers.Select(t => t.iconImage.sprite));
		// The owned and next tiers show at full alpha, the one after them at half.
		Assert.Equal(new[] { 1f, 1f, 0.5f }, tiers.Select(t => t.iconImage.color.a));
		Assert.True(next.isBuyable);
		Assert.Equal(200, next.woolCost);
		Assert.Equal(Text("ZeusTier2Description"), next.description);
		Assert.False(shown.isBuyable);
		Assert.Equal(3, shown.tier);
		// Only the last clicked tier keeps its background, in the clicked colour.
		Assert.False(Background(tiers[1]).enabled);
		Assert.True(Background(tiers[2]).enabled);
		Assert.Equal(Clicked, Background(tiers[2]).color);
	}

	[Fact]
	public void HermesTierTreeStaysHiddenUntilHermesIsOwned()
	{
		var locked = Area(God.Hermes);
		// The locked area is built before Hermes is added and the owned one after, so each
		// reflects ownership at the time it was built.
		IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Hermes, 0));
		var owned = Area(God.Hermes);

		Assert.Equal(Text("GodNameHermes"), locked.godNameLabel.GetComponent<Text>().text);
		Assert.False(locked.transform.FindChild("TierTreeBackground").gameObject.activeSelf);
		Assert.True(owned.transform.FindChild("TierTreeBackground").gameObject.activeSelf);
	}

	[Fact]
	public void LockedLevelHighlightBlinksUntilAWoolChangeFindsTheTierOwned()
	{
		IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Zeus, 0));
		Area(God.Zeus);
		var highlight = Background(tiers[0]);

		// Starts the highlight on tier 1's background, then samples 150 frames (two and a half
		// seconds) of its colour, which must include both the base and the bought colour.
		PantheonEvents.FireOnActivateLockedLevel(God.Zeus, 1, "locked");
		var colors = Enumerable.Range(0, 150).Select(i => { Host.Frame(); return highlight.color; }).ToList();
		// A click and a wool change while tier 1 is still not owned leave the highlight on,
		// settled back to the base colour.
		tiers[1].ClickTierUpgrade();
		IOManager.PlayerStatistics.Wool = 50;

		Assert.Contains(Base, colors);
		Assert.Contains(Bought, colors);
		Assert.False(Background(tiers[2]).enabled);
		Assert.True(highlight.enabled);
		Assert.Equal(Base, highlight.color);

		// Raising Zeus to tier 1 and then changing the wool switches the highlight off.
		IOManager.PlayerStatistics.UnlockNextGodTier(God.Zeus);
		IOManager.PlayerStatistics.Wool = 0;
		Assert.False(highlight.enabled);
	}

	[Fact]
	public void ConsumableShowsItsStockAndAnnouncesItsDescriptionAndCost()
	{
		IOManager.PlayerStatistics.AddConsumable(ConsumableTypes.EatSpeed, 3);
		PantheonGodConsumable entry = null;
		Host.Build(() =>
		{
			entry = Scenes.Add<Image>("EatSpeed").gameObject.AddComponent<PantheonGodConsumable>();
			entry.amountLabel = Scenes.Add<Text>("Amount", entry.transform);
			entry.woolCost = 40;
			entry.iconBackgroundColor = Base;
			entry.iconBackgroundColorBought = Bought;
		});
		string announced = null;
		// Joins the three announced values so one assert checks description, type and cost
		// together.
		PantheonEvents.ConsumableAction onBuy = (text, type, cost) => announced = text + type + cost;
		PantheonEvents.OnActivateConsumable += onBuy;
		entry.BuyConsumable();
		PantheonEvents.OnActivateConsumable -= onBuy;

		Assert.Equal("3", entry.amountLabel.text);
		Assert.Equal(Bought, entry.GetComponent<Image>().color);
		Assert.Equal(Text("EatSpeedDescription") + "EatSpeed40", announced);
		// Stock set to 0 directly; UpdateDetails must then show 0 and the base colour.
		IOManager.PlayerStatistics.Consumables[0] = 0;
		entry.UpdateDetails();
		Assert.Equal("0", entry.amountLabel.text);
		Assert.Equal(Base, entry.GetComponent<Image>().color);
	}

	[Fact]
	public void WoolletShowsGroupedWoolAndFollowsWoolChanges()
	{
		IOManager.PlayerStatistics.Wool = 12345;
		var woollet = Scenes.Add<Text>("Woollet").gameObject.AddComponent<PantheonWoollet>();
		Host.Frame();
		// Thousands are separated by commas.
		Assert.Equal("12,345", woollet.GetComponent<Text>().text);

		IOManager.PlayerStatistics.Wool = 1000000;
		// No frame runs between the change and the assert, so the label follows the wool change at
		// once.
		Assert.Equal("1,000,000", woollet.GetComponent<Text>().text);
	}

	[Fact]
	public void GodGlowPulsesItsAlphaUpAndDown()
	{
		PantheonGodGlow glow = null;
		Host.Build(() =>
		{
			glow = Scenes.Add<PantheonGodGlow>("Glow");
			glow.outerGlowImage = Scenes.Add<Image>("Outer", glow.transform);
			glow.innerGlowImage = Scenes.Add<Image>("Inner", glow.transform);
			// Outer starts as fully transparent red; only alpha changes, so red stays at 1.
			glow.outerGlowImage.color = new Color(1, 0, 0, 0);
		});
		Seconds(1);
		// The last argument compares to one decimal place: outer about 1 and inner about 0.3 after
		// one second, then 0.75 and 0.15 half a second later as the pulse falls.
		Assert.Equal(1, glow.outerGlowImage.color.a, 1);
		Assert.Equal(0.3f, glow.innerGlowImage.color.a, 1);
		Assert.Equal(1, glow.outerGlowImage.color.r);
		Seconds(0.5f);
		Assert.Equal(0.75f, glow.outerGlowImage.color.a, 1);
		Assert.Equal(0.15f, glow.innerGlowImage.color.a, 1);
	}

	[Fact]
	public void WoolPackShowsPriceGainAndTextAndBuyingAddsTheWoolSavesAndRecordsIt()
	{
		WoolPack pack = null;
		Host.Build(() =>
		{
			// An AnalyticsManager sits in the scene so the purchase can reach GA.Events.
			Scenes.Add<AnalyticsManager>("Analytics");
			pack = Scenes.Add<WoolPack>("SmallPack");
			pack.woolPackType = WoolPackType.SmallPack;
			pack.headlineText = Scenes.Add<Text>("Headline", pack.transform);
			pack.descriptionText = Scenes.Add<Text>("Description", pack.transform);
			pack.woolCostText = Scenes.Add<Text>("Cost", pack.transform);
			pack.woolGainText = Scenes.Add<Text>("Gain", pack.transform);
			pack.woolGainText.gameObject.AddComponent<Outline>();
		});
		Host.Frame();
		IOManager.PlayerStatistics.Wool = 20;

		// Starting from 20 wool, the small pack's 500 gives 520, which is written to the save
		// straight away.
		pack.BuyPack();

		Assert.Equal("£1.00", pack.woolCostText.text);
		Assert.Equal("+500", pack.woolGainText.text);
		Assert.Equal(Text("SmallPackHeadline"), pack.headlineText.text);
		Assert.Equal(Text("SmallPackDescription"), pack.descriptionText.text);
		Assert.Equal(520, IOManager.PlayerStatistics.Wool);
		Assert.Contains("<Wool>520</Wool>", PlayerPrefs.GetString("PlayerStatistics"));
		Assert.Single(GA.Events, e => e.StartsWith("Business RealMoneyPurchase:Wool GBP"));
	}

	[Fact]
	public void AthenasPopupShowsTheEndOfMapTexts()
	{
		AthenasPopup popup = null;
		Host.Build(() =>
		{
			popup = Scenes.Add<AthenasPopup>("Popup");
			popup.headline = Scenes.Add<Text>("Headline", popup.transform);
			popup.description = Scenes.Add<Text>("Description", popup.transform);
		});

		// The popup fills both labels from the end-of-map keys.
		Assert.Equal(Text("WorldmapEndHeadline"), popup.headline.text);
		Assert.Equal(Text("WorldmapEndDescription"), popup.description.text);
		Assert.NotNull(popup.headline.text);
	}
}
