/*
 * On each enable, fills the headline and description texts from two localization keys, showing a
 * placeholder message that names the key when the current language lacks it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class AthenasPopup : MonoBehaviour 
{
  public Text headline;
  public Text description;

  /// <summary>
  /// Runs on every enable, so both texts are read again from LanguageManager each time the popup is
  /// shown.
  /// </summary>
  void OnEnable()
  {
    if (LanguageManager.Instance.HasKey("WorldmapEndHeadline")) 
    {
      headline.text = LanguageManager.Instance.GetTextValue("WorldmapEndHeadline");
    } else 
    {
      headline.text = "Localization not set for: WorldmapEndHeadline";
    }

    if (LanguageManager.Instance.HasKey("WorldmapEndDescription")) 
    {
      description.text = LanguageManager.Instance.GetTextValue("WorldmapEndDescription");
    } else 
    {
      description.text = "Localization not set for: WorldmapEndDescription";
    }
  }
}
