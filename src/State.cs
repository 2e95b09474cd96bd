/*
 * Holds a fixed pair of tile and link flags, both false when built without arguments.
 */
using UnityEngine;

public class State {
	private bool tileState = false;
	private bool linkState = false;

	public State() {
	}

	public State(bool tile, bool link) {
		tileState = tile;
		linkState = link;
	}

	public bool getTileState() {
		return tileState;
	}

	public bool getLinkState() {
		return linkState;
	}
}
