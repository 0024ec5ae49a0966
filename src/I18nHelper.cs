using UnityEngine;
using UnityEngine.UI;

public class I18nHelper : MonoBehaviour {

	public string key;

	void Start () {
		// Needs a Text on this object; the text is looked up once at Start and never refreshed.
		Text thisText = gameObject.GetComponent<Text> ();
		thisText.text = I18n.GetText (key);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
