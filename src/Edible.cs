using UnityEngine;
using System.Collections;

/// <summary>
/// Something the player can eat for energy. Dying turns its colour dead but keeps its alpha, so
/// Fade and Die can be used on the same object.
/// </summary>
public class Edible : MonoBehaviour {
	public bool special;
	public bool alive = true;
	public float energy;
	public Color deadColor = new Color(0.3f, 0.25f, 0.2f);
	public float bloomTime = 1f;

	private Color aliveColor;
	private Vector3 originalScale;

	void Awake() {
		aliveColor = renderer.material.color;
		originalScale = transform.localScale;
	}

	public void Die() {
		alive = false;
		MovingNpc npc = GetComponent<MovingNpc>();
		if(npc) npc.Die();
		SetColorKeepAlpha(deadColor);
	}

	public void Reset() {
		alive = true;
		SetColorKeepAlpha(aliveColor);
		MovingNpc npc = GetComponent<MovingNpc>();
		if(npc) npc.Reset();
	}

	void SetColorKeepAlpha(Color c) {
		c.a = renderer.material.color.a;
		renderer.material.color = c;
	}

	/// <summary>
	/// Grows from nothing to its own size over bloomTime.
	/// </summary>
	public void Bloom() {
		StartCoroutine(BloomCoro());
	}

	IEnumerator BloomCoro() {
		float timer = 0;
		while(timer < bloomTime) {
			transform.localScale = Vector3.Lerp(Vector3.zero, originalScale, timer / bloomTime);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localScale = originalScale;
	}

	/// <summary>
	/// Fades the material's alpha to 1 (show) or 0 over the time; with restart it first jumps to
	/// fully hidden when showing, or fully shown when hiding.
	/// </summary>
	public void Fade(bool show, float time, bool restart) {
		StartCoroutine(FadeCoro(show, time, restart));
	}

	IEnumerator FadeCoro(bool show, float time, bool restart) {
		Color c = renderer.material.color;
		float start = restart ? (show ? 0f : 1f) : c.a;
		float end = show ? 1f : 0f;
		float timer = 0;
		while(timer < time) {
			c = renderer.material.color;
			c.a = Mathf.Lerp(start, end, timer / time);
			renderer.material.color = c;
			timer += Time.deltaTime;
			yield return null;
		}
		c = renderer.material.color;
		c.a = end;
		renderer.material.color = c;
	}
}
