using UnityEngine;

/// <summary>
/// Plays the ambient, text and footstep sounds, and closes a low-pass filter as energy runs low.
/// </summary>
public class AudioSwitcher : MonoBehaviour {
	public AudioSource ambientSound;
	public AudioSource textSound;
	// Two plain footsteps and two on living soil; steps alternate between index 0 and 1.
	public AudioSource[] footsteps = new AudioSource[2];
	public AudioSource[] soilFootsteps = new AudioSource[2];
	public AudioLowPassFilter lowPassFilter;
	public float lowFrequency = 500f;
	public float highFrequency = 22000f;

	public static AudioSwitcher instance {get; private set;}

	void Awake() {
		instance = this;
	}

	public void PlayAmbientSound() {
		ambientSound.Play();
	}

	public void PlayTextSound() {
		textSound.Play();
	}

	public void PlayFootstep(int index, bool soil) {
		if(soil) {
			soilFootsteps[index].Play();
		} else {
			footsteps[index].Play();
		}
	}

	public void StopFootsteps() {
		foreach(AudioSource a in footsteps) {
			a.Stop();
		}
		foreach(AudioSource a in soilFootsteps) {
			a.Stop();
		}
	}

	/// <summary>
	/// 1 opens the filter to highFrequency, 0 closes it to lowFrequency.
	/// </summary>
	public void SetLowPassFilter(float value) {
		lowPassFilter.cutoffFrequency = Mathf.Lerp(lowFrequency, highFrequency, value);
	}
}
