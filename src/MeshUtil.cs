/*
 * Turns the triangles of this object's mesh into TriSlot objects, each stored at the index of its
 * triangle's first entry in the triangle array. It finds slot neighbours through shared edges and
 * attaches registered link objects to the slot found below them by raycast. Initialize builds
 * slots from geometry, and InitializeFromMetadata builds them from saved data; one of them must
 * run before Update reads slotsInMesh. Each frame it uploads changed vertex colors and UVs,
 * updates the slots, and switches grass cells by distance and view angle. The camera data for that
 * comes from LateUpdate, so Update uses the previous frame's camera. Progress data records dead
 * slots and reapplies them on load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Saved state of one dead slot: its slot index and its creep timer.
/// </summary>
public class TriSlotProgressData
{
	public int index = -1;
	public float creepTimer = -1;
	public TriSlotProgressData(int i, float t){
		index = i;
		creepTimer = t;
	}

}

/// <summary>
/// Collects the dead slots of one ground. GetProgressData clears and refills the same instance on
/// each call.
/// </summary>
public class MeshProgressData{
	public int index;
	List<TriSlotProgressData> deadSlots = new List<TriSlotProgressData>();
	List<LinkProgressData> links = new List<LinkProgressData>();

	public MeshProgressData (int i){
		index = i;
	}
	public void addDeadSlot(TriSlot t){
		deadSlots.Add(new TriSlotProgressData(t.getIndex(), t.getCreepTimer()));
	}
	public void addLink(Link l){
		links.Add(new LinkProgressData(l.linkedTriSlot.getIndex()));
	}
	public void clear()	{
		deadSlots.Clear();
		links.Clear();
	}
	public List<TriSlotProgressData> getDeadSlots(){
		return deadSlots;
	}

}//mesh prog data

public class LinkProgressData{
	public int index;
	public int groundIndex;
	public int triSlotIndex;
	public LinkProgressData(int i){
		index = i;

	}
}

public class MovingNpcProgressData{
	public int index;
	public Vector3 position;
	public Quaternion rotation;
	public bool isDead;
	public MovingNpcProgressData(int i, Vector3 p, Quaternion r){
		index = i;
		position = p;
		rotation = r;
	}
}



public class MeshUtil : MonoBehaviour {

    public GameObject playerObj;
	public int groundIndex;

	private MeshProgressData meshProgressData;
    
    TriSlot[] slotsInMesh;
    Mesh mesh;
    /// <summary>
    /// Keyed by each Edge's midPoint, so the two triangles sharing an edge meet under one key.
    /// Dictionary lookup uses exact Vector3 equality, so shared vertices must have identical
    /// coordinates.
    /// </summary>
    Dictionary<Vector3, Edge> edgeDictionary = new Dictionary<Vector3,Edge>();
    /// <summary>
    /// Filled through AddLink; links must be registered before Initialize or InitializeFromMetadata
    /// for LinkToSlots to attach them.
    /// </summary>
    private List<GameObject> links  = new List<GameObject>();
    private List<int> temp = new List<int>();
    private List<int> deadSlotIndices = new List<int>();

    Vector3[] mvmesh;
    int[] mvtris;
    Vector2[] mvuvs;
    Color[] mvcolors;
    float[] mvmaskvals;
	Vector2[] original_uvs;
	Vector3[] mnormals;

    private bool updateTerrain = true;
	public GrassOnMesh grassOnMesh;
    public Camera camera;
	/// <summary>
	/// This is a squared distance: 10000 means 100 units. Update divides it by 200 with integer
	/// division, which gives 50, about 7.07 units. CheckPosition divides it by 500, which gives 20,
	/// about 4.47 units.
	/// </summary>
	public int sqVisibleDistance = 10000;
	
    private bool playerHere = false;
    private bool meshDirty = false;
    
    int triWithPlayer = -1;
	private bool activateGrass;
    
	Vector3 camPos = new Vector3(1000, 1000, 1000);
	Vector3 camDir = new Vector3(1000, 1000, 1000);
	Vector3 cellDist = new Vector3(1000, 1000, 1000);
    
	// Use this for initialization
	public void Initialize () {
        Debug.Log("initializing ground....");
        ProcessMesh();
        CreateGrid();
        LinkToSlots();
		meshProgressData = new MeshProgressData(groundIndex);
    }
    
    public void EnableTerrainUpdate(bool enable){
		updateTerrain = enable;
	}
    
	public void InitializeFromMetadata(List<TriSlotData> TriSlots){
        Debug.Log("initializing mesh from metadata!");
        ProcessMesh();
        Debug.Log("slot number: " + TriSlots.Count);
        // The length is the triangle array's length plus one, so every first index fits. For
        // example, 4 triangles give 12 entries, slot indices 0, 3, 6 and 9, and an array of 13.
        slotsInMesh = new TriSlot[mvtris.Length+1];
		foreach (TriSlotData dat in TriSlots)
		{
			TriSlot slot = new TriSlot(dat.index);
            // Slots built from metadata get only a midpoint from the mesh; neighbours come from
            // the saved data, not from edge matching, and no verts or edges are set.
            slot.midpoint = GetMidpointFromIndex(slot.index);
            slot.neighbors = dat.neighbors;
            slot.savedState = dat.savedState;
            AddToSlotArray(slot.index, slot);
		}
		LinkToSlots();
		meshProgressData = new MeshProgressData(groundIndex);
	}

    private void ProcessMesh()
    {
        mesh = gameObject.GetComponent<MeshFilter>().mesh;

        if (!GetComponent<Ground>())
        {
            Debug.Log("No ground script found. WTF");
        }
        //get triangle, vert and normal data
        mvtris = mesh.triangles;
        mnormals = mesh.normals;
        mvmesh = mesh.vertices;
        mvuvs = mesh.uv;
        // Unity's Mesh.uv getter returns a new array on each call, so mvuvs and original_uvs are
        // separate arrays; LoadProgressData copies original_uvs back into mvuvs.
        original_uvs = mesh.uv;
        mvcolors = new Color[mvmesh.Length];
		mvmaskvals = new float[mvmesh.Length];
		//set color of each vertex to white
		for (int i = 0; i < mvmesh.Length; i++){
			// Every vertex starts white; ChangeTriToDead paints vertices black.
			mvcolors [i] = Color.white;
			mvmaskvals[i] = 1;
		}
    }
    
	// Update is called once per frame
	void Update () {
        //update vertex color
        if (meshDirty)
        {
            Debug.Log("Updating mesh!");
            // The arrays are assigned to the mesh only on frames after a change marked meshDirty.
            mesh.uv = mvuvs;
            mesh.colors = mvcolors;
            meshDirty = false;
        }

        //for each triangle in mesh
        for (int i = 0; i < slotsInMesh.Length; i ++)
        {
            TriSlot t = slotsInMesh[i];
			if (t == null)
			{
				continue;
			}
			if(updateTerrain){
				t.UpdateTriSlot();
			}

			if(grassOnMesh != null && t.showGrass())
			{
                
				GrassCell cell = t.grassCell;
				cellDist = cell.worldSpaceCenter - camPos;
				// With the default 10000, a cell whose squared distance is under 50 is always
				// shown. A cell under 10000, that is within 100 units, is shown only if it lies
				// within 55 degrees of the camera's forward direction.
				activateGrass = cellDist.sqrMagnitude < (sqVisibleDistance / 200) || ((cellDist.sqrMagnitude < sqVisibleDistance) && Mathf.Abs(Vector3.Angle(cellDist, camDir)) < 55);
				t.ActivateGrass(activateGrass);
			}else if(grassOnMesh != null)
			{
				t.ActivateGrass(false);
			}
        }
      
    }

	void LateUpdate(){
		if(Camera.main)
		{
		    camPos = Camera.main.transform.position;
            camDir = Camera.main.transform.TransformDirection(Vector3.forward);
		}
            
	}

    void CreateGrid()
    {
        slotsInMesh = new TriSlot[mvtris.Length+1];
        // i steps by 3, so each slot is keyed by the first of its triangle's three entries in
        // mvtris.
        for (int i = 0; i < mvtris.Length; i += 3)
        {
			int index = i;

            TriSlot slot = new TriSlot(index);
            slot.verts = GetVertsFromTri(index);
            slot.midpoint = slot.FindMidpoint();
            slot.edges = GetEdgesFromTri(index, slot.getVerts());
            AddToSlotArray(index, slot);
            // Every slot enters the edge dictionary before AssignNeighbors runs after the loop, so
            // each shared edge already holds both triangles when neighbours are read.
            AddToEdgeDictionary(slot);
        }
        AssignNeighbors();
    }

    void LinkToSlots(){
        Vector3 origin;
        foreach(GameObject link in links)
        {
            Transform trans = link.transform;
            origin = trans.position;
            // The ray points down in the link's own frame; a result of -1 or an empty slot leaves
            // the link unattached.
            int slotIndex = DetectTri(origin, trans.TransformDirection(Vector3.down));
            if (slotIndex >= 0 && slotsInMesh[slotIndex] != null)
            {
                slotsInMesh[slotIndex].AddLink(link);
            }
        }
    }

    void AssignNeighbors()
    {
        for (int i = 0; i < slotsInMesh.Length; i++)
        {
            if (slotsInMesh[i] == null)
                continue; 

            TriSlot t = slotsInMesh[i];
            List<int> neighbors = FindNeighborsByEdge(t);
            t.neighbors = neighbors;
        }
    }
    
    public int DetectTri(Vector3 position, Vector3 down)
    {
        RaycastHit hit;
        if (Physics.Raycast(position, down, out hit))
        {
            int triIndex = hit.triangleIndex;
            // Multiplying by 3 turns Unity's triangle number into a slot key. When the collider
            // hit is not a MeshCollider, triangleIndex is -1, giving -3, which callers reject with
            // their >= 0 checks.
            return triIndex * 3;
        }
        Debug.Log("no found");
        return -1;
    }

    List<int> FindNeighborsByEdge(TriSlot t)
    {
        List<int> adjacent = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            Vector3 key = t.edges[i].midPoint;
            // For each edge, the dictionary's entry holds the first and second triangle found with
            // it. For example, if slots 0 and 3 share an edge, slot 3 reads entry 0 and adds 0.
            // Values of -1 or below are skipped.
            int[] fetched = edgeDictionary[key].attachedTris;
            if(fetched[0] != t.index && fetched[0] > -1)
            {
                adjacent.Add(fetched[0]);
            }else if(fetched[1] != t.index && fetched[1]>-1)
            {
                adjacent.Add(fetched[1]);
            }
        }
        return adjacent;
    }
    
    void AddToEdgeDictionary(TriSlot t)
    {
        for (int i = 0; i < 3; i++)
        {
            if (!edgeDictionary.ContainsKey(t.edges[i].midPoint))
            {
                edgeDictionary.Add(t.edges[i].midPoint, t.edges[i]);
                // The first triangle with a given midpoint stores its own Edge and takes entry 0.
                // A later triangle writes entry 1 of that stored Edge, not of its own, and a third
                // would overwrite entry 1.
                t.edges[i].attachedTris[0] = t.index;
            }
            else
            {
                edgeDictionary[t.edges[i].midPoint].attachedTris[1] = t.index;
            }
        }
    }

    void AddToSlotArray(int index, TriSlot slot)
    {
        if (index >= slotsInMesh.Length || index < 0)
        {
            Debug.Log("index out of array range, index is " + index);
        }
        slotsInMesh[index] = slot;
        slot.setContainerMesh(this);
        
    }

    Vector3[] GetVertsFromTri(int index)
    {
        Vector3 v0 = mvmesh[mvtris[index]];
        Vector3 v1 = mvmesh[mvtris[index+1]];
        Vector3 v2 = mvmesh[mvtris[index+2]];
        Vector3[] verts = { v0, v1, v2 };
        return verts;
    }
    Edge[] GetEdgesFromTri(int index, Vector3[] verts)
    {
        Edge[] edges = new Edge[3];
        edges[0] = new Edge(verts[0], verts[1]);
        edges[1] = new Edge(verts[1], verts[2]);
        edges[2] = new Edge(verts[2], verts[0]);
        return edges;
    }

    /// <summary>
    /// Gives every triangle entry its own vertex and UV, then renumbers the triangle array as 0, 1,
    /// 2, and so on, so no two triangles share a vertex.
    /// </summary>
    void SplitMesh()
    {
        Vector3[] oldVertices = mesh.vertices;
        Vector2[] oldUVs = mesh.uv;
        int[] oldTriangles = mesh.triangles;

        Vector3[] newVertices = new Vector3[oldTriangles.Length];
        Vector2[] newUVs = new Vector2[oldTriangles.Length];
        for (int t = 0; t < oldTriangles.Length; t++)
        {
            newVertices[t] = oldVertices[oldTriangles[t]];
            newUVs[t] = oldUVs[oldTriangles[t]];
            oldTriangles[t] = t;
        }

        //update the mesh and triangle data
        mesh.vertices = newVertices;
        mesh.uv = newUVs;
        mesh.triangles = oldTriangles;
        mesh.RecalculateNormals();
    }
    
    public void ChangeTriToDead(int index)
    {
        // index is a slot key. In an indexed mesh a vertex can belong to neighbouring triangles,
        // so those triangles also turn black at that corner.
        for (int k = 0; k < 3; k++) mvcolors[mvtris[index + k]] = Color.black;
        meshDirty = true;
    }
    public void ChangeSlotToDead(int index)
    {
      slotsInMesh[index].ChangeToDead();
    }
    public Vector3 GetMidpointFromIndex(int i)
    {
        Vector3 vec = new Vector3(0, 0, 0);
        // The midpoint is the average of the triangle's three vertices on each axis.
        vec.x = (mvmesh[mvtris[i]].x + mvmesh[mvtris[i+1]].x + mvmesh[mvtris[i+2]].x) / 3;
        vec.y = (mvmesh[mvtris[i]].y + mvmesh[mvtris[i+1]].y + mvmesh[mvtris[i+2]].y) / 3;
        vec.z = (mvmesh[mvtris[i]].z + mvmesh[mvtris[i+1]].z + mvmesh[mvtris[i+2]].z) / 3;
        return vec;
    }

    public void AddLink(GameObject l)
    {
        links.Add(l);
    }
   

    public bool IsTriDead(int i)
    {
        // A negative index, such as -1 from a failed raycast, counts as not dead.
        if (i >= 0 && slotsInMesh[i] != null)
            if (slotsInMesh [i].isDead()) 
            {
                return true;
            }
        return false;
    }
    /// <summary>
    /// Returns -1 when the ray misses or hits no triangle of a mesh.
    /// </summary>
    public int GetTri(GameObject playerObj)
    {
        int tri = DetectTri(playerObj.transform.position, playerObj.transform.TransformDirection(Vector3.down));
        if (tri >= 0 && slotsInMesh [tri] != null)
            return tri;
        return -1;
    }

    public void AddCellToSlot(GrassCell cell, int index)
    {
        if (slotsInMesh[index] != null)
        {
            slotsInMesh[index].grassCell = cell;
            slotsInMesh[index].grassColor = cell.grassObj.renderer.material.GetColor("_HealthyColor");
        }
    }

	public void UpdatePlayerMeshData(ref PlayerMeshData data)
	{
		int thisTri = -1;
		RaycastHit hit;
        // The raycast hit is used only when triangleIndex is not negative and a slot exists at its
        // key.
        if (Physics.Raycast(playerObj.transform.position, playerObj.transform.TransformDirection(Vector3.down), out hit) && hit.triangleIndex >= 0 && slotsInMesh[hit.triangleIndex*3] != null)
        {
            thisTri = hit.triangleIndex * 3;
        }
		data.currentTri = thisTri;
		data.onDead = IsTriDead(thisTri);
        // This is null when no triangle with a slot was found below the player.
        data.currentTriSlot = thisTri >= 0 ? slotsInMesh[thisTri] : null;
	}
    public Vector3[] getVerts()
    {
        // getVerts and getTris return copies. getUVs returns mvuvs itself, so edits to its result
        // go to the mesh at the next dirty upload.
        Vector3[] verts = new Vector3[mvmesh.Length];
        mvmesh.CopyTo(verts, 0);
        return verts;
    }
    public int[] getTris()
    {
        int[] tris = new int[mvtris.Length];
        mvtris.CopyTo(tris, 0);
        return tris;
    }
    public TriSlot[] GetSlotArray()
    {
        return slotsInMesh;
    }
    public Vector2[] getUVs()
    {
        return mvuvs;
    }
    public Vector3 getNormal(int i)
    {
        return mnormals[i];
    }

	public bool CheckPosition(Vector3 cellPos, Vector3 playerPos, Vector3 playerDir, Vector3 cellNormal)
	{
		return ((cellPos - playerPos).sqrMagnitude < (sqVisibleDistance / 500) || 
                    (((cellPos - playerPos).sqrMagnitude < sqVisibleDistance) && Mathf.Abs(Vector3.Angle(cellPos - playerPos, playerDir)) < 60));
	}
	
	public void FadeFlowers(bool show, float time)
	{
		foreach(GameObject link in links)
		{
			link.GetComponent<Edible>().Fade(show, time, true);
		}
	}
    public MeshProgressData GetProgressData()
    {

        // The same object is cleared and returned each time, so a result kept from an earlier call
        // changes too.
        meshProgressData.clear();
        for (int i = 0; i < slotsInMesh.Length; i++)
        {
            //for each triangle in mesh
            TriSlot t = slotsInMesh[i];
            if (t == null)
            {
                continue;
            }
            
            if(t.isDead())
            {
				meshProgressData.addDeadSlot(t);
            }
        }

        return meshProgressData;
    }
	
	public void LoadProgressData(MeshProgressData mpd){
		// UVs and colors are restored, and dead slots are reset before the saved dead slots are
		// applied, so the saved state replaces the current one.
		original_uvs.CopyTo(mvuvs, 0);
		mesh.uv = original_uvs;
		for(int i = 0; i < mvmesh.Length; i++)
		{
			mvcolors[i] = Color.white;
		}
		mesh.colors = mvcolors;
		for(int i = 0; i < slotsInMesh.Length; i++)
		{
			if(slotsInMesh[i] == null)
				continue;
			if(slotsInMesh[i].isDead()){
				slotsInMesh[i].Reset();
			}
		}
		foreach(TriSlotProgressData t in mpd.getDeadSlots())
		{
			TriSlot dead = slotsInMesh[t.index];
			if(dead == null)
			{
				Debug.Log("SLOT IS NULL???");
			}
			dead.ChangeToDead();
			// The saved creep timer is set after ChangeToDead.
			dead.setCreepTimer(t.creepTimer);
		}
	}


}
