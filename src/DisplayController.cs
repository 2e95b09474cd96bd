using UnityEngine;

/// <summary>
/// Keeps the camera's vignetting values and hands them to the vignetting image effect's material.
/// </summary>
public class DisplayController : MonoBehaviour {
	public Material vignettingMaterial;
	public float vignetting;
	public float vignettingDarkness;
	public float vignettingLightening;

	public static DisplayController instance {get; private set;}

	void Awake() {
		instance = this;
	}

	public void setCameraVignetting(float value) {
		vignetting = value;
		vignettingMaterial.SetFloat("_Vignetting", value);
	}

	public void setCameraVignettingDarkness(float value) {
		vignettingDarkness = value;
		vignettingMaterial.SetFloat("_Darkness", value);
	}

	public void setCameraVignettingLightening(float value) {
		vignettingLightening = value;
		vignettingMaterial.SetFloat("_Lightening", value);
	}
}
