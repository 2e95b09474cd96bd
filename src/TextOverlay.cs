/*
 * Shows timed narrative lines and a separate hint label. PlayText hides the hint, then a coroutine
 * fades each line in, holds it and fades it out, and finally runs the callback. Alongside, a
 * second coroutine brightens the vignetting at the start and dims it during the last line. Awake
 * makes the body text invisible and hides the hint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextOverlay : MonoBehaviour {
	public float textFadeTime;
	public float textHoldTime;
	public GameObject player;
	public GameObject textObject;
	public Text hintTextComponent;
	public Text textComponent;
	public GameObject backgroundObject;
	public string text = "...";
	private Color textColor;
	private Color hintTextColor;

	public static TextOverlay instance {get; private set;}

	void Awake() {
		instance = this;

		if(!textObject) {
			Debug.Log("no text or background object! disabling");
			gameObject.SetActive(false);
		}

		if(!textComponent) {
			Debug.Log("no text component found??");
		}

		// Keeps the text's RGB and zeroes only alpha, so the fades below only change alpha.
		textColor = textComponent.color;
		textColor.a = 0;
		textComponent.color = textColor;

		// Captured once, so ShowHint changes only alpha.
		hintTextColor = hintTextComponent.color;
		ShowHint(false);
	}

	// Use this for initialization
	void Start () {

	}
    
	// Update is called once per frame
	void Update () {

	}

	public void SetText(string text_) {
		text = text_;
		textComponent.text = text;
	}

	public void SetHintText(string text_) {
		hintTextComponent.text = text_;
	}

	/// <summary>
	/// The text is replaced only when showing. Hiding leaves the old text in place at zero alpha.
	/// </summary>
	public void ShowHint(bool show, string text_ = "") {
		hintTextColor.a = show ? 1.0f : 0f;
		hintTextComponent.color = hintTextColor;
		if(show) SetHintText(text_);
	}

	public void PlayText(string[] lines, System.Action callback = null) {
		ShowHint(false);
		StartCoroutine(PlayTextCoroutine(lines, callback));
	}

	IEnumerator PlayTextCoroutine(string[] lines, System.Action callback) {

		AudioSwitcher.instance.PlayTextSound();
		int lineCounter = 0;
		float timer = 0;

		StartCoroutine(FadeTextHighlight(true));

		// Hold time is textHoldTime plus 0.03 s per character. A 40-character line with
		// textHoldTime 2 holds for 3.2 s, plus two fades and a 0.5 s gap.
		while(lineCounter < lines.Length) {
			timer = 0;
			SetText(lines[lineCounter]);
			//fade in
			while(timer < textFadeTime) {
				textColor.a = (timer / textFadeTime);
				textComponent.color = textColor;
				timer += Time.deltaTime;
				yield return null;
			}

			//hold
			yield return new WaitForSeconds(textHoldTime + lines[lineCounter].Length * 0.03f);

			// On the last line the highlight starts fading out together with the text.
			if(lineCounter == lines.Length-1) {
				StartCoroutine(FadeTextHighlight(false));
			}


			//fade out
			timer = 0;
			while(timer < textFadeTime) {
				textColor.a = 1.0f - (timer / textFadeTime);
				textComponent.color = textColor;
				timer += Time.deltaTime;
				yield return null;
			}

			yield return new WaitForSeconds(0.500f);

			lineCounter++;
		}

		// The fade loop stops just short of zero, so alpha is forced to 0 here.
		textColor.a = 0.0f;
		textComponent.color = textColor;

		timer = 0;
		if(callback != null) callback();
	}

	/// <summary>
	/// Lerps the lightening between 0 and 0.8 over 0.4 s, then snaps to the end value, since the
	/// last loop frame stops short of it.
	/// </summary>
	IEnumerator FadeTextHighlight(bool fadeIn) {
		float timer = 0;
		while(timer < 0.4f) {
			DisplayController.instance.setCameraVignettingLightening(Mathf.Lerp(0f, 0.8f , fadeIn ? timer / 0.4f : 1.0f - timer / 0.4f));
			timer += Time.deltaTime;
			yield return null;
		}
		DisplayController.instance.setCameraVignettingLightening(fadeIn ? 0.8f : 0f);
	}
}
