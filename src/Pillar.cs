/*
 * Moves a pillar up or down over a chosen time, fades its button light while its Selectable is
 * selected, and sweeps a trail-renderer beam point back and forth. Initialize runs once, from
 * Awake unless called earlier. It derives the default move time from the renderer's height and
 * moveSpeed, and caches the lights and beam point. StartMoveUp and StartMoveDown set the direction
 * and a speed scaled to the requested time. Update advances the move each frame through
 * UpdateMove, which restores the defaults and winds down the dust when done.
 */
using UnityEngine;
using System.Collections;

public class Pillar : MonoBehaviour {

	public float moveSpeed;

	private float moveTime;
	private float defaultMoveSpeed;
	private float defaultMoveTime;

	public GameObject dust;
	public GameObject button;
	public GameObject secondButton;

	public bool special;
	public bool isWaypoint;
	public bool startLightOff = true;
	
	private float startTime;
	private float timer;

	enum MoveState{None, Up, Down};
	private MoveState moveState = MoveState.None;

	private float height;

	private Light buttonLight;
	private Light extraLight;

	private GameObject beamPoint;

	
	private float maxIntensity;
	private float minIntensity;
	
	private float distanceToBeamTarget;
	private Vector3 beamDirection;

	private bool initialized;
	private bool lit;
	private bool lighting;

	private Selectable selectableScript;

	private IEnumerator runningLightCoro;

	void Awake(){
		if(!initialized)
		{
			Initialize();
		}
	}

	public void Initialize(){
        height = GetComponent<Renderer>().bounds.extents.y;

        // bounds.extents.y is half the height, so this is the time to travel the full height. For
        // example, extents 2 and speed 2 give 2 seconds. moveSpeed must not be zero.
        moveTime = 2f*height/moveSpeed;

        Debug.Log("move speed is set as " + moveSpeed);
        Debug.Log("move time " + moveTime);
        if(button)
        {
        	buttonLight = button.GetComponentInChildren<Light>();
        }
        if(secondButton)
        {
        	extraLight = secondButton.GetComponentInChildren<Light>();
        }

        if(buttonLight)
        {
	       	// The scene intensity becomes the low end of the fades, and three times it the high
	       	// end.
	       	minIntensity = buttonLight.intensity;
	       	maxIntensity = buttonLight.intensity*3;
	       	
	       	if(startLightOff)
	       	{
	       		// Even when the light starts at 0, a fade-out ends near minIntensity, not 0.
	       		buttonLight.intensity = 0;
	       	}

        }
        if(GetComponentInChildren<TrailRenderer>())
        {
        	beamPoint = GetComponentInChildren<TrailRenderer>().gameObject;
        }

        selectableScript = GetComponent<Selectable>();

        defaultMoveSpeed = moveSpeed;
        defaultMoveTime = moveTime;

        initialized = true;
	}
	
	public void StartMoveDown(float time = -1)
	{ 
		button.GetComponent<AudioSource>().Play();
        if(dust != null)
        {
			dust.SetActive(true);
            dust.GetComponentInChildren<ParticleSystem>().emissionRate = 20;
        }
		time = time > 0 ? time : defaultMoveTime;
      
		// The distance stays the same and only the time changes. With default speed 2 and time 2,
		// StartMoveDown(4) gives speed 1 for 4 seconds. A time of zero or below uses the default.
		moveSpeed = defaultMoveSpeed * defaultMoveTime / time;
        moveTime = time;
        moveState = MoveState.Down;
        timer = 0.0f;
	}

    public void StartMoveUp(float time = -1)
	{
		button.GetComponent<AudioSource>().Play();
        if(dust != null) 
        {
			dust.SetActive(true);
            dust.GetComponentInChildren<ParticleSystem>().emissionRate = 20;
        }
		time = time > 0 ? time : defaultMoveTime;
      	  
		moveSpeed = defaultMoveSpeed * defaultMoveTime / time;
        moveTime = time;
		Debug.Log("MOVIN ON UP " + moveTime + " " + moveSpeed);
        moveState = MoveState.Up;

        timer = 0.0f;
    }
    
   // Update is called once per frame
   void Update () {

		// This early return also skips the move switch below, so a pillar without a Selectable or
		// a button light never moves.
		if(!selectableScript || !buttonLight)
			return;

        if(selectableScript.selected && !lit)
        {
			// The running fade is stopped first so two fades do not write the intensity at once.
			if(runningLightCoro != null)
				StopCoroutine(runningLightCoro);
        	runningLightCoro = TurnLight(true, buttonLight);
        	StartCoroutine(runningLightCoro);
        }

        if(!selectableScript.selected && lit)
        {
			if(runningLightCoro != null)
				StopCoroutine(runningLightCoro);
        	runningLightCoro = TurnLight(false, buttonLight);
        	StartCoroutine(runningLightCoro);
        }

       switch (moveState)
       {
            case MoveState.Up:
                UpdateMove(true);
                break;
            case MoveState.Down:
                UpdateMove(false);
                break;
            default:
                break;
        }
    }


    void UpdateMove(bool up)
    {
        // The time check comes before the step, so the pillar can move one frame further than
        // moveTime.
        if (timer > moveTime)
        {
            Debug.Log("DONE MOVING!!!!!!!!!!! ");
            moveState = MoveState.None;
            moveSpeed = defaultMoveSpeed;
            moveTime = defaultMoveTime;
            timer = 0;
            if(audio)
                audio.Stop();
            if (dust != null)
            {
                dust.GetComponentInChildren<ParticleSystem>().emissionRate = 0;

                CoroutineHelper.instance.DoWaitForSeconds(5.0f, () =>
                {
                    // The dust is hidden after 5 seconds only if no new move has started by then.
                    if (moveState == MoveState.None) dust.SetActive(false);
                });
            }
            return;
        }
		
		
		Vector3 pos = transform.position;
		pos.y += (up ? 1 : -1)*Time.deltaTime*moveSpeed;
		
		transform.position = pos;
		timer += Time.deltaTime;

        if (audio && !audio.isPlaying)
            audio.Play();
	}

	/// <summary>
	/// The fade lasts 0.05 s, and lit is set at its start for the button light alone, so Update
	/// starts it once for each change of selection. The fade stops short of the last value, because the loop exits before
	/// timer reaches 0.05.
	/// </summary>
	IEnumerator TurnLight(bool up, Light light) 
	{
		if(light == buttonLight) lit = up;
		float timer = 0f;
		while(timer < 0.05f)
		{
			light.intensity = Mathf.Lerp(minIntensity, maxIntensity, up ? timer/0.05f : 1 - timer/0.05f);
			timer += Time.deltaTime;
			yield return null;
		}
	}

	//for special items with two buttons
	public void TurnExtraLight(bool up)
	{
		if(!extraLight)
			return;
		StartCoroutine(TurnLight(up, extraLight));
	}


	public void setLightRange(float range)
	{
		buttonLight.range = range;
	}
	public void setLightIntensity(float value, float start = 0f)		
	{
		// value runs from 0 to 1 and eases the intensity from start up to maxIntensity.
		buttonLight.intensity = Mathf.SmoothStep(start , maxIntensity, value);
	}

	public void makeBeam(Vector3 beamTarget, float beamTime)
	{
		beamDirection = (beamTarget - beamPoint.transform.position).normalized;
		distanceToBeamTarget = (beamTarget - beamPoint.transform.position).magnitude;
		StartCoroutine(shootBeam(beamPoint.transform.position, beamTarget, beamDirection, distanceToBeamTarget, beamTime));
	}

	IEnumerator shootBeam(Vector3 start, Vector3 end, Vector3 dir, float dist, float time)
	{
	    Vector3 origin = start;
	    float timer = 0.0f; //time since move start
	    while (timer < time)
	    {
	        if ((beamPoint.transform.position - origin).magnitude < dist)
	        {
	            // The beam point moves 150 units per second along dir.
	            moveBeamPoint(beamPoint.transform.position + Time.deltaTime*150 * dir);
	        }
	        else
	        {
	            // Once the point is dist away from origin, origin switches to the other end and
	            // the direction flips, so the point bounces between start and end until time runs
	            // out.
	            origin = origin == start ? end : start;
	            dir = -dir;
	        }
	        timer += Time.deltaTime;
	        yield return null;
	    }
	}
	public void destroyBeam()
	{
		GetComponentInChildren<TrailRenderer>().enabled = false;

	}
	void moveBeamPoint(Vector3 position)
	{
		beamPoint.transform.position = position;
	}

	public void PlayButtonSound()
	{
		button.GetComponent<AudioSource>().Play();
	}

	public bool IsWaypoint()
	{
		return isWaypoint;
	}

}
