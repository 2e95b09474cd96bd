using UnityEngine;
using System.Collections;

/// <summary>
/// Runs delayed actions for scripts that cannot, or should not, run the coroutine themselves.
/// </summary>
public class CoroutineHelper : MonoBehaviour {

	public static CoroutineHelper instance {get; private set;}

	void Awake() {
		instance = this;
	}

	public void DoWaitForSeconds(float seconds, System.Action action) {
		StartCoroutine(WaitForSecondsCoro(seconds, action));
	}

	IEnumerator WaitForSecondsCoro(float seconds, System.Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}
}
