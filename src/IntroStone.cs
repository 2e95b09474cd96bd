/*
 * Drives a stone pillar that can rise or sink as a whole, or break into a left and a right half
 * that slide apart and back together. Start records each half's scene position as its open
 * position. It reads the point where both halves sit at zero local offset as the closed position,
 * then puts them back at the open positions. MoveStone shifts the pillar and all three stored
 * positions together, so a later split happens at the new height. SplitStone hides the whole
 * pillar, shows the halves and slides them in a coroutine. When closing, it restores the whole
 * pillar at the end.
 */
using UnityEngine;
using System.Collections;

public class IntroStone : MonoBehaviour {

	public GameObject splitRight;
	public GameObject splitLeft;
	public GameObject button;
	public GameObject secondButton;

	private GameObject ymanaFlower;
	private Light buttonLight;
	private Light extraLight;

	private Vector3 leftEndPos;
	private Vector3 rightEndPos;
	private Vector3 startPos;

	private Vector3 moveStartPos;
	
	// Use this for initialization
	void Start () {
		// MoveStoneCoro starts from this value and writes each new height back into it, so a
		// second move continues from where the first one stopped.
		moveStartPos = transform.position;

		leftEndPos = splitLeft.transform.position;
		rightEndPos = splitRight.transform.position;
		// Zeroing both local positions and reading one world position back gives startPos, the
		// single point the halves leave when opening and return to when closing.
		splitLeft.transform.localPosition = new Vector3(0,0,0);
		splitRight.transform.localPosition = new Vector3(0,0,0);
		startPos = splitLeft.transform.position;

		// The halves go back to their scene positions, so before any split they rest where they
		// were placed.
		splitLeft.transform.position = leftEndPos;
		splitRight.transform.position = rightEndPos;

		buttonLight = button.GetComponentInChildren<Light>();
		if(secondButton)
			extraLight = secondButton.GetComponentInChildren<Light>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowSplitOnly(){
		ActivateMainPillar(false);
		splitLeft.SetActive(true);
		splitRight.SetActive(true);
	}

	private void ActivateMainPillar(bool activate){
		// Hiding the whole pillar also disables its collider and the renderers of one or both
		// buttons; passing true restores all of them.
		GetComponent<Renderer>().enabled = activate;
		collider.enabled = activate;
		button.GetComponent<Renderer>().enabled = activate;
		if(secondButton)
			secondButton.GetComponent<Renderer>().enabled = activate;
	}

	public void MoveStone(bool up = true)
	{
		Debug.Log("move stone!");
		// The sound is started only when it is not already playing, so a call during an ongoing
		// move does not restart it.
		if(audio && !audio.isPlaying)
			audio.Play();
		StartCoroutine(MoveStoneCoro(up));
	}

	IEnumerator MoveStoneCoro(bool up)
	{
		float timer = 0f;
		float maxTimer = 5f;
		Vector3 pos = moveStartPos;
		while(timer < maxTimer)
		{
			// The pillar moves at 3 units per second for 5 seconds of summed frame time, so one
			// call shifts it by about 15 units.
			pos.y += (up ? 1f : -1f)*Time.deltaTime*3f;
			// Copying the new height into every stored position keeps the halves level with the
			// pillar, and makes later splits and moves use that height.
			leftEndPos.y = pos.y;
			rightEndPos.y = pos.y;
			startPos.y = pos.y;
			moveStartPos.y = pos.y;

			transform.position = pos;
			splitLeft.transform.position = leftEndPos;
			splitRight.transform.position = rightEndPos;

			timer += Time.deltaTime;
			yield return null;
		}
		if(audio)
			audio.Stop();
	}

	public void SplitStone(bool close = false)
	{
		Debug.Log("Split stone!");
		ActivateMainPillar(false);
		splitLeft.SetActive(true);
		splitRight.SetActive(true);
		splitLeft.GetComponentInChildren<ParticleSystem>().emissionRate = 20f;
		splitRight.GetComponentInChildren<ParticleSystem>().emissionRate = 20f;
		audio.Play();
		StartCoroutine(SplitStoneCoro(close));
	}

	IEnumerator SplitStoneCoro(bool close = false)
	{
		//break apart stone
		float timer = 0f;
		float maxTimer = 5f;
		Vector3 origRightPos = splitRight.transform.position;
		Vector3 origLeftPos = splitLeft.transform.position;
		// Opening always starts both halves from the closed point. Closing starts from wherever
		// the halves currently are.
		if(!close)
			origLeftPos = origRightPos = startPos;
		Vector3 curLeftEndPos = close ? startPos : leftEndPos;
		Vector3 curRightEndPos = close ? startPos : rightEndPos;
		while(timer < maxTimer)
		{
			// Vector3.Slerp interpolates the direction and length of each world position, not a
			// straight line between them. The loop exits before timer/maxTimer reaches 1, so the
			// halves stop close to, not exactly at, their targets.
			Vector3 leftPos = Vector3.Slerp (origLeftPos, curLeftEndPos, timer/maxTimer);
			Vector3 rightPos = Vector3.Slerp (origRightPos, curRightEndPos, timer/maxTimer);
			
			splitLeft.transform.position = leftPos;
			splitRight.transform.position = rightPos;
			
			timer += Time.deltaTime;
			yield return null;
		}

		// Dust emission stops only after the slide ends, since it was set to 20 when the split
		// began.
		splitLeft.GetComponentInChildren<ParticleSystem>().emissionRate= 0f;
		splitRight.GetComponentInChildren<ParticleSystem>().emissionRate = 0f;

		if(close)
		{
			// The whole pillar is shown again before the halves are hidden, and the halves stay
			// active for 5 more seconds so their dust can fade out, unless it split again by then.
			ActivateMainPillar(true);
			CoroutineHelper.instance.DoWaitForSeconds(5f, ()=>{if(collider.enabled) splitLeft.SetActive(false);});
			CoroutineHelper.instance.DoWaitForSeconds(5f, ()=>{if(collider.enabled) splitRight.SetActive(false);});
		}

		audio.Stop();
	}


}//class
