/*
 * Runs the first-person player. While gameplay runs and the player is alive, each frame plays
 * footsteps, advances any scripted walk, drains energy at a rate chosen by the energy state, ends
 * the game when energy runs out, and acts on the object under the crosshair when E or the mouse
 * button is held. LateUpdate then maps the remaining energy to vignetting and a low-pass filter,
 * and raycasts from the screen centre to choose the selected object. Trigger volumes, cutscenes
 * and passive moves switch energyState, which UpdateEnergyLoss turns into the drain rate every
 * frame. Start must run before Update, because it creates the mesh data, the screen centre and the
 * motor reference.
 */
using UnityEngine;

/// <summary>
/// Holds the ground triangle slot the player stands on. A currentTri of -1 means no triangle, and
/// UpdateStep then plays non-soil steps, as it does while onDead is set. SetMeshData replaces the
/// whole object.
/// </summary>
public class PlayerMeshData {
	public bool onDead;
	public TriSlot currentTriSlot;
	public int currentTri = -1;

	public PlayerMeshData () {
		onDead = false;
		currentTri = -1;
		currentTriSlot = null;
	}
}

public class PlayerScript : MonoBehaviour {

	public Vector3 lastCheckpoint;

	/// <summary>
	/// Energy drained per second. UpdateEnergyLoss recomputes it at the start of every Update, so a
	/// value set through setEnergyLoss or StartPassiveMove is overwritten before it is applied.
	/// </summary>
	private float energyLoss;
	/// <summary>
	/// With energy starting at 1.0, a full bar lasts 100 seconds in the Default state.
	/// </summary>
	public float baseEnergyLoss = 0.01f;

	public bool immortal;
	private bool dead;

	public bool secondStage;

	private bool win;

	public enum ControlState {
		Default,
		Cutscene,
		MovingToTarget
	}

	public enum EnergyState {
		Default,
		Checkpoint,
		Stopped
	}

	public EnergyState energyState;

	public PlayerMeshData playerMeshData;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	private Texture defaultTex;
	private Material defaultMat;

	private float returnSpeed = 10f;
	public float returnTime = 0.5f;
	public float energy = 1.0f;
	public float baseEnergy = 1.0f;

	public float stepTime = 0.4f;

	private float textureWidth = Screen.width;
	private Vector3 deathDirection = new Vector3(0,0,0); 

	//define the controls
	public GameObject selectedObject;
	private Ground currentGround;
 
	private string t;
	private int boxCount;

	private ControlState controlState;

	private bool initialized;

	/// <summary>
	/// The player starts frozen, with mouse look and head follow off. Energy is in the Checkpoint
	/// state, so nothing drains until Initialize or leaving a checkpoint trigger sets Default.
	/// </summary>
	private void Awake() {
		EnableControls(false);
		toggleMouseLook(false);
		toggleCameraHeadFollow(false);
		energyState = EnergyState.Checkpoint;
	}

	void Start () {
		playerMeshData = new PlayerMeshData();
		screenCenter = new Vector3(Screen.width * .5f, Screen.height * .5f, 0);
		characterMotor = GetComponent<CharacterMotor>();
	}

	public void Initialize() {
		Debug.Log("INITIALIZED PLAYER!");
		initialized = true;
		energyState = EnergyState.Default;
	}

	Material mat;

	void Update () {

		if(!GameplayController.instance.isPlaying) return;
		if(dead) return;

		UpdateStep();

		// The direction goes to the motor every frame. The move ends on the first frame where the
		// straight-line distance from lastPosition exceeds passiveMoveDistance.
		if(controlState == ControlState.MovingToTarget) {
			characterMotor.passiveInputDirection = passiveMoveDirection;
			if((transform.position - lastPosition).magnitude > passiveMoveDistance) {
				StopPassiveMove();
			}
		}

		// The rate is recomputed before it is subtracted, so a state change takes effect the same
		// frame. For example, Default at 60 fps removes about 0.01/60 ≈ 0.00017 per frame.
		UpdateEnergyLoss();

		energy -= Time.deltaTime * energyLoss;
		// Setting dead makes every later Update return early, so the losing outro is requested
		// only once.
		if(energy <= 0) {
			dead = true;
//				YOU DIED!
			GameplayController.instance.SwitchToOutro(false);
		}

		if(selectedObject) {
			// This runs on every frame the input is held. KillSelectedObject checks alive and
			// clears the selection, so an edible pays out once.
			if(Input.GetKey("e") || Input.GetMouseButton(0)) {
				if(selectedObject.GetComponent<Edible>()) {

					if(selectedObject.GetComponent<Edible>().special) {
						GameplayController.instance.SwitchToEpilogue();
					} else {
						KillSelectedObject();
					}

				} else if(selectedObject.GetComponent<Pillar>()) {
					// The McGuffin counts only in the Main stage. Retagging it stops the next
					// held-key frames from collecting it again.
					if(selectedObject.tag == "mcguffin" && GameplayController.instance.gameStage == GameplayController.GameStage.Main) {
						GameplayController.instance.GotMcGuffin(selectedObject);
						selectedObject.tag = "Untagged";
					} else if(selectedObject.tag == "introTrigger") {
						if(GameplayController.instance.gameStage == GameplayController.GameStage.Intro) {
							selectedObject.GetComponent<Pillar>().PlayButtonSound();
							GameplayController.instance.SwitchToMain();
						} else if(GameplayController.instance.gameStage == GameplayController.GameStage.Main2) {
							selectedObject.GetComponent<Pillar>().PlayButtonSound();
							GameplayController.instance.SwitchToOutro(true);
						}

					} else if(selectedObject.GetComponent<Pillar>().IsWaypoint()) {
					}
				}

			} 
			
		} 
	}

	/// <summary>
	/// No playing or dead check here, so the vignetting and the selection keep updating after
	/// death.
	/// </summary>
	void LateUpdate() {
		UpdateVignetting(energy);
		UpdateSelection();
	}

	/// <summary>
	/// Only the Default state drains energy, and immortal sets even that to zero.
	/// </summary>
	void UpdateEnergyLoss() {
		switch(energyState) {
			case EnergyState.Default:
				energyLoss = immortal ? 0 : baseEnergyLoss;
				break;
			case EnergyState.Stopped:
				energyLoss = 0;
				break;
			case EnergyState.Checkpoint:
				energyLoss = 0;
				break;
			default:
				energyLoss = 0;
				break;
		}
	}

	/// <summary>
	/// Casts up to 40 units through the screen centre. When the same object is hit again, the
	/// method returns early and skips the hint. A different selectable deselects the old one first.
	/// A miss, or a hit on a non-selectable, clears the selection.
	/// </summary>
	void UpdateSelection() {
		Ray ray = Camera.main.ScreenPointToRay(screenCenter);	        	
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 40f)) {
			if(hit.collider.GetComponent<Selectable>() && hit.collider.GetComponent<Selectable>().selectable) {
				if(selectedObject && selectedObject != hit.collider.gameObject) {
					selectedObject.GetComponent<Selectable>().Deselect();
				} else if (selectedObject) return;

				selectedObject = hit.collider.gameObject;
				Debug.Log("selecting object" + selectedObject.name);
				selectedObject.GetComponent<Selectable>().Select();
			} else {
				if(selectedObject) {
					selectedObject.GetComponent<Selectable>().Deselect();
					selectedObject = null;
				}
			}
		} else {
			if(selectedObject) {
				selectedObject.GetComponent<Selectable>().Deselect();
				selectedObject = null;
			}
		}

		// The hint is shown only on the frame a new edible is picked, and only until the first
		// kill when no save file exists.
		if(selectedObject && selectedObject.GetComponent<Edible>() && !hasKilled && !SaveController.instance.HasSave()) {
			TextOverlay.instance.ShowHint(true, "E or click");
		}
	}

	/// <summary>
	/// The edible's energy is added without clamping, so energy can rise above baseEnergy.
	/// </summary>
	void KillSelectedObject() {
		if(!selectedObject.GetComponent<Edible>().alive) {
			return;
		}

		energy += selectedObject.GetComponent<Edible>().energy;
		selectedObject.GetComponent<Edible>().Die();
		selectedObject = null;

		hasKilled = true;
	}

	/// <summary>
	/// Grants 0.2 energy and turns the current slot dead, unless the player already stands on a
	/// dead slot.
	/// </summary>
	void KillCurrentTriSlot() {

		if(playerMeshData.onDead) return;
		energy += 0.2f;
		playerMeshData.currentTriSlot.ChangeToDead();
	}

	/// <summary>
	/// The hitboard sets dead, which halts Update without calling the outro. A checkpoint records
	/// the position, pauses the drain and saves progress unless respawning is set. An endpoint
	/// pauses the drain only in Main2 or OutroAlive.
	/// </summary>
	void OnTriggerEnter(Collider c) {
		
		switch( c.gameObject.tag) {
			case "hitboard":
				Debug.Log("Player fell to a clumsy, painful death");
				dead = true;
				break;
			case "checkpoint":
				Debug.Log("check to the point");
				lastCheckpoint = transform.position;
				energyState = EnergyState.Checkpoint;
				if(!respawning) CheckpointManager.instance.SaveProgress();
				break;
			case "endpoint":
				if(GameplayController.instance.gameStage == GameplayController.GameStage.Main2 || GameplayController.instance.gameStage == GameplayController.GameStage.OutroAlive) energyState = EnergyState.Checkpoint;
				break;
			default: 
				break;
		}
	}

	/// <summary>
	/// Leaving a checkpoint always restores draining. Leaving an endpoint restores it only in
	/// OutroAlive.
	/// </summary>
	void OnTriggerExit(Collider c) {
		if(c.gameObject.tag == "checkpoint") {
			energyState = EnergyState.Default;
		}

		if(c.gameObject.tag == "endpoint" && GameplayController.instance.gameStage == GameplayController.GameStage.OutroAlive) energyState = EnergyState.Default;
	}

	public void SetInCutscene(bool inCutscene) {
		controlState = inCutscene ? ControlState.Cutscene : ControlState.Default;
		EnableControls(!inCutscene);
		energyState = inCutscene ? EnergyState.Stopped : EnergyState.Default;
	}

	bool respawning = false;
	/// <summary>
	/// respawning is true only while GoToPreviousCheckpoint runs, which clears it at its end.
	/// </summary>
	void Respawn() {
		respawning = true;
		GoToPreviousCheckpoint();
	}
    
	bool hasKilled = false;

	/// <summary>
	/// Uses the lost fraction of energy. With baseEnergy 1 and energy 0.25, vignetting is 0.75 and
	/// the low-pass value is 0.25. At zero energy or below, both keep their last values.
	/// </summary>
	void UpdateVignetting(float curEnergy) {
		if(energy > 0) DisplayController.instance.setCameraVignetting((baseEnergy - curEnergy) / baseEnergy);
		if(energy > 0) AudioSwitcher.instance.SetLowPassFilter(1.0f - (baseEnergy - curEnergy) / baseEnergy);
	}

	private int stepIndex = 0;
	private float stepTimer = 0.0f;
	/// <summary>
	/// Below 0.3 speed the timer resets and the footsteps stop. While moving, a step sounds every
	/// stepTime seconds, and stepIndex alternates 0, 1, 0, 1. The step is non-soil in Intro, on a
	/// dead slot, or when no triangle is set.
	/// </summary>
	void UpdateStep() {
		if(characterMotor.movement.velocity.magnitude < 0.3f) {
			stepTimer = 0;
			AudioSwitcher.instance.StopFootsteps();
			return;
		}

		stepTimer += Time.deltaTime;
		if(stepTimer > stepTime) {
			stepIndex++;
			if(stepIndex > 1) stepIndex = 0;

			bool soil = true;
			if(GameplayController.instance.gameStage == GameplayController.GameStage.Intro || playerMeshData.onDead || playerMeshData.currentTri == -1) soil = false;
			AudioSwitcher.instance.PlayFootstep(stepIndex, soil);

			stepTimer = 0;
		}
	}


	/// <summary>
	/// Refills energy to 1.0, not to baseEnergy. Clearing dead lets Update run again after
	/// CheckpointManager restores the progress.
	/// </summary>
	public void GoToPreviousCheckpoint() {
		Debug.Log ("going to previous checkpoint");
		energy = 1.0f;
		CheckpointManager.instance.LoadProgress();
		dead =  false;
		EnableControls(true);
		respawning = false;
		return;
	}

	public void SetMeshData(PlayerMeshData d) {
		playerMeshData = d;
	}

	/// <summary>
	/// Looks up the motor directly, so this also works from Awake, before Start has cached
	/// characterMotor.
	/// </summary>
	public void EnableControls(bool enable) {
		
		GetComponent<CharacterMotor>().canControl = enable;
	}

	private float deathMoveDistance;

	private CharacterMotor characterMotor;

	private Vector3 passiveMoveDirection;
	private float passiveMoveDistance;
	private Vector3 targetPosition;
	private Vector3 lastPosition;

	/// <summary>
	/// Hands movement to the motor's passive input and pauses the drain. lastPosition anchors the
	/// distance that Update measures to end the move.
	/// </summary>
	public void StartPassiveMove(Vector3 direction, float distance) {
		EnableControls(false);
      	GetComponent<CharacterMotor>().passiveInput = true;
		controlState = ControlState.MovingToTarget;

		energyState = EnergyState.Stopped;

		passiveMoveDirection = direction;
		passiveMoveDistance = distance;
		lastPosition = transform.position;

		energyLoss = 0;
    }

    /// <summary>
    /// Returns control to the player, resumes the drain and turns off head-follow translation and
    /// rotation.
    /// </summary>
    public void StopPassiveMove() {
    	EnableControls(true);
		GetComponent<CharacterMotor>().passiveInput = false;
		controlState = ControlState.Default;

		energyState = EnergyState.Default;

		toggleCameraHeadFollow(false);
		energyLoss = immortal ? 0 : baseEnergyLoss;
    }

    public bool isInCutscene() {
    	return controlState == ControlState.Cutscene;
    }

    public float getEnergy() {
    	return energy;
    }

    public void setEnergy(float e) {
    	energy = e;
    }

    public void setEnergyLoss(float l) {
    	energyLoss = l;
    }

    private Vector3 screenCenter;

    /// <summary>
    /// The override parent is set only when one is given. rotate defaults to false, so a call with
    /// only enabled also turns rotation off.
    /// </summary>
    public void toggleCameraHeadFollow(bool enabled, bool rotate = false, GameObject overrideParent = null) {
    	if(overrideParent) Camera.main.GetComponent<HeadFollow>().setOverrideParent(overrideParent);
    	Camera.main.GetComponent<HeadFollow>().translate = enabled;
    	Camera.main.GetComponent<HeadFollow>().rotate = rotate;
    }

    /// <summary>
    /// Passing true includes inactive children, so a MouseLook on an inactive child is also
    /// switched.
    /// </summary>
    public void toggleMouseLook(bool enabled) {
    	var mouseLooks = GetComponentsInChildren<MouseLook>(true);
    	foreach(MouseLook m in mouseLooks) {
    		m.enabled = enabled;
    	}
    }

    /// <summary>
    /// The 0.1 threshold is below the 0.3 that UpdateStep uses, so between them the player counts
    /// as moving but no steps sound.
    /// </summary>
    public bool isMoving() {
    	return characterMotor.movement.velocity.magnitude > 0.1f;
    }

 }
