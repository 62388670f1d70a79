/*
 * One clickable tier icon in a god's upgrade tree. A click fires PantheonEvents.FireOnActivateTier
 * with the tier's description and cost, marked buyable only for the level right after the owned
 * one. Every tier icon listens to that event and drops its selection frame when another tier is
 * picked. A locked-level event makes the matching tier blink between two tints until a wool change
 * shows that level as owned. Enabling the icon sets its sprite and opacity from saved progress.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PantheonGodTier : PantheonGodBuyable {
		/*
		 * Public variables
		 */
		public int tier;
		public God god;
		public Image iconImage;
		public Sprite defaultTexture;
		public Sprite purchasedTexture;


		/*
		 * Private variables
		 */
		Image image;
		/// <summary>
		/// Set by a locked-level event for this tier and cleared once the tier is owned; while it
		/// is true, the frame stays visible and blinks.
		/// </summary>
		bool highlight = false;


		/*
		 * Public methods
		 */
		public void ClickTierUpgrade () {
				GodPower godPower = IOManager.PlayerStatistics.GetGodPower (god);
				bool isNotBuyable = true;
				// With no god power, or with a tier other than Level + 1 (for example, level 2
				// owned and tier 4 clicked), the second branch sends the details with isBuyable
				// left at its default.
				if (godPower != null && tier == godPower.Level + 1) {
						isNotBuyable = false;
						var tierDetails = new TierDetails () {
								tier = tier,
								description = GetProperLocalizationGodTierDescription (tier),
								isBuyable = true,
								woolCost = woolCost
						};
						PantheonEvents.FireOnActivateTier (tierDetails);
				}
				if (isNotBuyable) {
						var tierDetails = new TierDetails () {
								tier = tier,
								description = GetProperLocalizationGodTierDescription (tier),
								woolCost = woolCost
						};
						PantheonEvents.FireOnActivateTier (tierDetails);
				}
				// The frame is the Image on this object, separate from iconImage, and shows the
				// clicked tint.
				image.enabled = true;
				image.color = iconBackgroundColorClicked;
		}

		public string GetProperLocalizationGodTierDescription (int tier) {
				var localizationTag = god.ToString () + "Tier" + tier.ToString () + "Description";
				if (LanguageManager.Instance.HasKey (localizationTag)) {
						return LanguageManager.Instance.GetTextValue (localizationTag);
				} else {
						return "Localization not set for: " + localizationTag;	
				}
		}


		/*
		 * Monobehaviour methods
		 */
		public void OnEnable () {
				UpdateIconBackground ();
		}
	
		/*
		 * Public methods
		 */
		public void UpdateIconBackground () {
				iconImage.color = new Color (1f, 1f, 1f, 1f);
				if (IOManager.PlayerStatistics.HasGodPowerLevel (god, tier)) {
						iconImage.sprite = purchasedTexture;
				} else {
						iconImage.sprite = defaultTexture;
						// An unowned tier whose previous tier is also unowned is drawn at half
						// opacity; tier 1 is never dimmed.
						if (tier > 1 && !IOManager.PlayerStatistics.HasGodPowerLevel (god, tier - 1)) {
								iconImage.color = new Color (1f, 1f, 1f, 0.5f);
						}
				}
				// On refresh a plain selection frame is hidden, but a highlighted one stays.
				if (image.enabled && !highlight) {
						image.enabled = false;
				}
		}

		void Awake () {
				// The frame is cached and hidden here because OnEnable, which runs after Awake,
				// reads image.enabled in UpdateIconBackground.
				image = gameObject.GetComponent<Image> ();
				image.enabled = false;
				PantheonEvents.OnActivateLockedLevel += HandleOnActivateLockedLevel;
				PantheonEvents.OnChangeWoollet += HandleOnChangeWoollet;
				PantheonEvents.OnActivateTier += HandleOnActivateTier;
		}

		void HandleOnActivateTier (TierDetails tierDetails) {
				// Other tiers hide a plain frame, but a highlighted one only returns to the base
				// tint so its blink continues.
				if (tierDetails.tier != tier && !highlight) {
						image.enabled = false;
				} else if (tierDetails.tier != tier && highlight) {
						image.color = iconBackgroundColor;
				}
		}

		void HandleOnChangeWoollet (int newWoolValue) {
				// Once this highlighted tier shows as owned after a wool change, the highlight
				// ends and the frame hides.
				if (highlight && IOManager.PlayerStatistics.HasGodPowerLevel (god, tier)) {
						highlight = false;
						image.enabled = false;
				}
		}

		void HandleOnActivateLockedLevel (God god, int level, string lockDescription) {
				if (god == this.god && level == tier) {
						highlight = true;
						image.enabled = true;
						image.color = iconBackgroundColor;
				}
		}

		void Update () {
				if (highlight) {
						// Whole seconds alternate: even seconds show the bought tint and odd
						// seconds the base tint. The colour checks make each swap happen once, not
						// on every frame.
						if ((int)Time.time % 2 == 0 && image.color == iconBackgroundColor) {
								image.color = iconBackgroundColorBought;
						} else if ((int)Time.time % 2 != 0 && image.color == iconBackgroundColorBought) {
								image.color = iconBackgroundColor;
						}
				}
		}

		void OnDestroy () {
				PantheonEvents.OnActivateLockedLevel -= HandleOnActivateLockedLevel;
				PantheonEvents.OnChangeWoollet -= HandleOnChangeWoollet;
				PantheonEvents.OnActivateTier -= HandleOnActivateTier;
		}
}
