/*
 * Fills five comic text meshes at startup with localized strings looked up by key from the
 * SmartLocalization LanguageManager singleton; every TextMesh field must be assigned in the
 * inspector.
 */
using UnityEngine;
using SmartLocalization;

public class ComicOneLocalization : MonoBehaviour {

	public TextMesh text1;
	public TextMesh text2;
	public TextMesh text3;
	public TextMesh text4;
	public TextMesh text5;
	
	// Use this for initialization
	void Start () {
		this.text1.text = LanguageManager.Instance.GetTextValue("Comic1Text1");
		this.text2.text = LanguageManager.Instance.GetTextValue("Comic1Text2");
		this.text3.text = LanguageManager.Instance.GetTextValue("Comic1Text3");
		this.text4.text = LanguageManager.Instance.GetTextValue("Comic1Text4");
		this.text5.text = LanguageManager.Instance.GetTextValue("Comic1Text5");
	}

}
