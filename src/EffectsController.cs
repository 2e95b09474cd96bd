using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the sandstorm; its full emission rate is the one it has when the scene starts.
/// </summary>
public class EffectsController : MonoBehaviour {
	public ParticleSystem sandstorm;
	private float sandstormRate;

	public static EffectsController instance {get; private set;}

	void Awake() {
		instance = this;
		sandstormRate = sandstorm.emissionRate;
	}

	public void FadeSandstorm(bool show, float time) {
		StartCoroutine(FadeSandstormCoro(show, time));
	}

	/// <summary>
	/// Goes from the current rate to the full rate, or to 0, over the time.
	/// </summary>
	IEnumerator FadeSandstormCoro(bool show, float time) {
		float start = sandstorm.emissionRate;
		float end = show ? sandstormRate : 0f;
		float timer = 0;
		while(timer < time) {
			sandstorm.emissionRate = Mathf.Lerp(start, end, timer / time);
			timer += Time.deltaTime;
			yield return null;
		}
		sandstorm.emissionRate = end;
	}
}
