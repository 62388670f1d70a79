/*
 * Sets the two tutorial text lines at startup to localized strings fetched by key from
 * LanguageManager.
 */
using UnityEngine;
using SmartLocalization;

public class TutorialEatFlower : MonoBehaviour
{
	public TextMesh lineOneText;
	public TextMesh lineTwoText;
	
	void Start()
	{
		lineOneText.text = LanguageManager.Instance.GetTextValue("TutorialLevel1EatFlowerLine1");
		lineTwoText.text = LanguageManager.Instance.GetTextValue("TutorialLevel1EatFlowerLine2");
	}
}
