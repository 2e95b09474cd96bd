using UnityEngine;

/// <summary>
/// Holds two flags fixed at construction. The parameterless constructor leaves both false.
/// </summary>
public class State {
	private bool tState = false;
	private bool lState = false;

	public State() {
		return;
	}

	public State(bool t, bool l) {
		tState = t;
		lState = l;
	}

	public bool getTileState() {
		return tState;
	}

	public bool getLinkState() {
		return lState;
	}
}
