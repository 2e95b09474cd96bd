/*
 * Moves a NavMeshAgent toward target when willMove is set. With targetUpdates, it re-sends the
 * destination every frame to follow a moving target. Die stops the agent, and Reset sends it
 * toward the target again.
 */
using UnityEngine;

public class MovingNpc : MonoBehaviour {

	public Transform target;
    public bool targetUpdates = false;
	// Use this for initialization
    public bool willMove = true;
    NavMeshAgent agent;
	void Start () {
        if (willMove)
        {
            agent = GetComponent<NavMeshAgent>(); 
            if (target)
            {
                agent.SetDestination(target.position);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if(targetUpdates && agent)
	    {
            agent.SetDestination(target.position);
	    }
	}

    public void Die()
    {
        Debug.Log("stopping!");
        if(agent)
            agent.Stop();
    }
    public void Reset()
    {
        if(agent)
        agent.SetDestination(target.position);
    }

}
