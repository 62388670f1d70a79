/*
 * Fills seven comic text meshes at startup with localized strings from the LanguageManager
 * singleton. Each field gets the key with the matching number, so text3 shows Comic2Text3, and
 * every field must be assigned.
 */
using UnityEngine;
using SmartLocalization;

public class ComicTwoLocalization : MonoBehaviour {
	
	public TextMesh text1;
	public TextMesh text2;
	public TextMesh text3;
	public TextMesh text4;
	public TextMesh text5;
	public TextMesh text6;
	public TextMesh text7;
	
	
	// Use this for initialization
	void Start () {
		this.text1.text = LanguageManager.Instance.GetTextValue("Comic2Text1");
		this.text2.text = LanguageManager.Instance.GetTextValue("Comic2Text2");
		this.text3.text = LanguageManager.Instance.GetTextValue("Comic2Text3");
		this.text4.text = LanguageManager.Instance.GetTextValue("Comic2Text4");
		this.text5.text = LanguageManager.Instance.GetTextValue("Comic2Text5");
		this.text6.text = LanguageManager.Instance.GetTextValue("Comic2Text6");
		this.text7.text = LanguageManager.Instance.GetTextValue("Comic2Text7");
	}
	
}
