/*
 * Highlights an object while the crosshair picks it by swapping its material colour, restores the
 * colour read at Start on deselect, and shows or hides the shared hint label.
 */
using UnityEngine;
using UnityEngine.UI;

public class Selectable : MonoBehaviour { 
	public bool selectable = false;
	public Renderer renderer;
	public Color highlightColor = new Color(1.0f, 1.0f, 1.0f);
	private Color defaultColor;
	private bool highlighted = false;
	public bool selected = false;
	public bool showSelectionHint = false;

	void Start () {
		if(!renderer) {
			Debug.Log("no renderer found!");
			renderer = gameObject.renderer;
		}
		// Without a _Color property, defaultColor stays default(Color), which is transparent
		// black.
		if(renderer.material.HasProperty("_Color")) {
			Debug.Log("Settign default color to" + renderer.material.color);
			defaultColor = renderer.material.color;
		}
	}

	void OnEnable() {
		
	}

	public void Select() {
		selected = true;
		renderer.material.color = highlightColor;
		highlighted = true;
		if(showSelectionHint) TextOverlay.instance.ShowHint(true, "E or click");
	}

	public void Deselect() {
		// Does nothing unless highlighted. Repeated deselects therefore leave the hint alone.
		if(!renderer || !highlighted) return;

		selected = false;
		renderer.material.color = defaultColor;
		highlighted = false;
		TextOverlay.instance.ShowHint(false, string.Empty);
	}

	/// <summary>
	/// With selectable false, UpdateSelection treats later hits on this object as non-selectable
	/// and clears the selection.
	/// </summary>
	public void DisableSelection() {
		renderer.material.color = defaultColor;
		renderer.material.SetFloat("_Outline", 0);
		selectable = false;
		TextOverlay.instance.ShowHint(false, string.Empty);
	}

	/// <summary>
	/// Affects only later restores and highlights. The material's current colour is left as is.
	/// </summary>
	public void SetDefaultColorBlack() {
		Debug.Log("SETTING COLOR TO BLACK!");
		defaultColor = Color.black;
		highlightColor = new Color(0.5f,0.5f,0.5f);
	}
}
