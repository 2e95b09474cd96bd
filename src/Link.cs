/*
 * Ties an Edible component on the same object to a TriSlot so that, checked every frame, the death
 * of one spreads to the other. Start caches the Edible; without one, Update returns at once. A
 * dead edible kills a living slot after writing killRange into the slot's range. A dead slot kills
 * a living edible. The flags canKillSlot and killedByDeadSlot switch off each direction.
 */
using UnityEngine;

public class Link : MonoBehaviour {

    public int killRange;
    public bool canKillSlot = true;
    public bool killedByDeadSlot = true;
    private GameObject linkedObject;

    private bool hasEdible;
    private bool linkedObjectTriggered;

    public TriSlot linkedTriSlot;
    private bool messagedThis;

    private Edible edibleComponent;

	// Use this for initialization
	void Start () {
        if (!GetComponent<Edible>())
        {
            Debug.Log("object with Link does not have Edible component!");
            hasEdible = false;
            return;
        }
        edibleComponent = GetComponent<Edible>();
        hasEdible = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (!hasEdible)
            return;
        if(linkedTriSlot == null && !messagedThis){
            messagedThis = true;
		}
        if (linkedTriSlot != null) {
            if (canKillSlot && !linkedTriSlot.isDead() && !edibleComponent.alive) 
            {
                linkedTriSlot.range = killRange;
                linkedTriSlot.ChangeToDead();
            }
            // Both checks cannot fire in the same frame, because the first needs a dead edible and
            // this one a living edible.
            if (killedByDeadSlot && linkedTriSlot.isDead() && edibleComponent.alive)
            {
                Debug.Log(gameObject.name + "killed by dead slot!");
                edibleComponent.Die();
            }
        }
        // linkedObjectTriggered makes the linked object fire only once per death; Reset clears it.
        if(linkedObject && !edibleComponent.alive && !linkedObjectTriggered)
        {
            Debug.Log("triggering linked object");
            TriggerLinkedObject();
            linkedObjectTriggered = true;
        }
    }

    public void setLinkedObject(GameObject obj)
    {
        linkedObject = obj;
    }
    private void TriggerLinkedObject()
    {

    }
    private void ResetLinkedObject()
    {
  
    }

    /// <summary>
    /// Reset does not touch linkedTriSlot. If the slot is still dead and killedByDeadSlot is true,
    /// the next Update kills the restored edible again.
    /// </summary>
    public void Reset()
    {
        if (edibleComponent)
            edibleComponent.Reset();
        ResetLinkedObject();
        linkedObjectTriggered = false;
    }
}
