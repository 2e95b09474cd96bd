using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a list of trigger objects and has no behaviour of its own.
/// </summary>
public class Keep: MonoBehaviour {

	public List<GameObject> triggerObjects;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
