/*
 * Drives the Zeus power button. During cooldown it grows a lightning charge image in step with the
 * elapsed cooldown, and once ready it pulses a glow until the power is selected. Clicking toggles
 * selection and activates the power when it is ready; the background sprite follows the selected
 * flag. Level events hide the ring and ball after a power use and disable the icon at level end,
 * and OnDestroy removes those handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZeusPowerIconController : MonoBehaviour {

	RawImage img;

	public GameObject chargeObject;
	public GameObject glowObject;
	public GameObject backgroundObject;

	public Sprite defaultBackground;
	public Sprite selectedBackground;

	public GameObject ResetCooldownPanel;
	public GameObject ringGlow;
	public GameObject lightningBall;
	float originalSize;
	Vector2 originalPosition;
	ZeusPower zeusPower;
	Image glowImage;
	public float glowPulseTimer = 1.0f;
	float elapsedGlowTimer;
	Color defaultGlowColor;
	bool glowIsIncreasing = true;
	Image backgroundImage;

	// Use this for initialization
	public void Start () {
		// The full height and anchored position are captured once; every later resize is computed
		// from them.
		img = chargeObject.GetComponent<RawImage>();
		originalSize = img.GetComponent<RectTransform>().sizeDelta.y;
		originalPosition = img.rectTransform.anchoredPosition;

		zeusPower = SceneSingleton<ZeusPower>.Instance;

		glowImage = glowObject.GetComponent<Image>();

		backgroundImage = backgroundObject.GetComponent<Image>();
		backgroundImage.sprite = defaultBackground;

		defaultGlowColor = glowImage.color;

		LevelEvents.OnGodPowerUsage += HandleOnGodPowerUsage;
		LevelEvents.OnLevelEnd += OnLevelEnd;
	}
	
	// Update is called once per frame
	public void Update ()
    {
		// While selected with no cooldown left, neither branch runs, so the glow stays as it is.
		if (zeusPower.timeUntilReady > 0) 
		{
			UpdateLightningCharge ();
			HideGlow ();
		} 
		else if (!zeusPower.selected) 
		{
			UpdateGlow ();
		}
    }

	public void OnLevelEnd(ScoreScreen.ScoreScreenInfo scoreInfo)
	{
		gameObject.SetActive (false);
	}

	public void UpdateFullCharge() 
	{
		Rect renderRect = img.uvRect;
		renderRect.height = 1.0f;
		// A height of 1 gives the full original size, and the position shift cancels out,
		// restoring the starting position.
		img.rectTransform.sizeDelta = new Vector2 (originalSize, renderRect.height * originalSize);

		Vector2 pos = new Vector2(originalPosition.x, originalPosition.y);
		pos.y += img.rectTransform.sizeDelta.y;
		pos.y -= originalSize;
		img.rectTransform.anchoredPosition = pos;

		img.uvRect = renderRect;
	}

	public void ClickGodPower() 
	{
		// A click while selected cancels the selection; a click during cooldown only refreshes the
		// background.
		if (zeusPower.selected)
		{
			zeusPower.selected = false;
			lightningBall.SetActive(false);
			ShowGlow();
		} 
		else if (zeusPower.timeUntilReady <= 0.0f) 
		{
			zeusPower.Activate ();
			lightningBall.SetActive (true);
			HideGlow ();
        }

		UpdateBackgroundImage ();
	}
	 
	/// <summary>
	/// Runs for any god's usage, since the god argument is not checked.
	/// </summary>
	void HandleOnGodPowerUsage(God god)
	{
		ringGlow.SetActive (false);
		lightningBall.SetActive (false);
		UpdateBackgroundImage();
	}

	void UpdateLightningCharge() 
	{
		Rect renderRect = img.uvRect;
		// For example, a cooldown of 10 with 7.5 left gives t 0.75 and height 0.25. The image is
		// then a quarter tall, moved down by three quarters of the original size, and shows only
		// that quarter of its texture.
		renderRect.height = Mathf.Lerp (1.0f, 0.0f, zeusPower.timeUntilReady / zeusPower.GetCooldownTime ());
		if (renderRect.height > 1.0f)
		{
			renderRect.height = 0.0f;
		}
		img.rectTransform.sizeDelta = new Vector2 (originalSize, renderRect.height * originalSize);

		Vector2 pos = new Vector2(originalPosition.x, originalPosition.y);
		pos.y += img.rectTransform.sizeDelta.y;
		pos.y -= originalSize;
		img.rectTransform.anchoredPosition = pos;

		img.uvRect = renderRect;
	}

	void UpdateGlow()
	{
		if (!ringGlow.activeSelf)
		{
			ringGlow.SetActive (true);
		}

		if (glowIsIncreasing) 
		{
			elapsedGlowTimer += Time.deltaTime;
			if (elapsedGlowTimer >= glowPulseTimer) 
			{
				glowIsIncreasing = false;
			}
		} 
		else 
		{
			elapsedGlowTimer -= Time.deltaTime;
			if (elapsedGlowTimer <= 0) 
			{
				glowIsIncreasing = true;
			}
		}

		if (!glowObject.activeSelf) 
		{
			glowObject.SetActive (true);
		}

		// Alpha follows elapsed/glowPulseTimer, rising from 0 to 1 over glowPulseTimer seconds and
		// falling back; Lerp clamps any overshoot to 0..1.
		glowImage.color = new Color (defaultGlowColor.r, defaultGlowColor.g, defaultGlowColor.b, Mathf.Lerp (0, 1, elapsedGlowTimer / glowPulseTimer));
	}

	void HideGlow()
	{
		if (glowObject.activeSelf) 
		{
			glowObject.SetActive (false);
			// Resetting here makes the next pulse start from transparent and rising.
			elapsedGlowTimer = 0;
			glowIsIncreasing = true;
		}
	}

	void ShowGlow()
	{
		if (!glowObject.activeSelf)
		{
			glowObject.SetActive (true);
			elapsedGlowTimer = 0;
			// Starting at zero while decreasing sends the next UpdateGlow step below zero, which
			// flips it back to rising with alpha clamped at 0.
			glowIsIncreasing = false;
		}
	}
	
	void UpdateBackgroundImage()
	{
		if (zeusPower.selected)
			backgroundImage.sprite = selectedBackground;
		else
			backgroundImage.sprite = defaultBackground;
	}

	void OnDestroy()
	{
		LevelEvents.OnGodPowerUsage -= HandleOnGodPowerUsage;
		LevelEvents.OnLevelEnd -= OnLevelEnd;
	}
}
