/*
 * Builds the grass blade geometry for one terrain triangle. InitializeGrassMeshProps makes two
 * blade sets from the corners in srcTriVerts: a far set with minBlades blades enlarged by
 * heightModifier and widthModifier, and a near set with maxBlades blades at base size.
 * UpdateGrassMesh copies the chosen set into a caller's mesh. Each blade is a four-vertex quad
 * inside the triangle whose top is raised by a noise-driven height, and controlColor weights how
 * many blades each grass type gets. grasses, grassTypeCount, controlColor, the inverse maxima and
 * the blade counts must be set before initializing.
 */
using UnityEngine;

public class GrassCell
{

    public bool active;
    public bool dead;
    public bool selected;
    public GameObject grassObj;



    public int triIndex = -1;
    public int maxBlades;
    public int minBlades;
    public int curBlades;
    public bool used;
    public bool complete;
    public float priority;
    public int sortIndex;
    public int targetSortIndex;

    public Vector3[] srcTriVerts = new Vector3[3];
    public Vector3 triPos;
    public Vector4 controlColor = new Vector4();
    public Vector3 worldSpaceCenter;


    public float m_InvMaxWaveAmount;
    public float m_InvMaxHeight;
    public float m_InvMaxWidth;

    public GrassOnMesh.HeightMapGrassParam[] grasses;
    public int grassTypeCount;

    public Vector3 cellPosition;
    public Vector3 normal;
    public Vector3[] localTriVerts;


    private Vector3 basePosition;
    private Vector3 leftPos;
    private Vector3 rightPos;
    private Vector3 baseNormal;

    private Vector3 boundsHeight;
    private Vector3 boundsSize;
    private Vector3 transformation = new Vector3(0, 0, 0);
    /// <summary>
    /// Far blades use these factors, making them 5× taller and 8× wider than near blades.
    /// </summary>
    private float heightModifier = 5;
    private float widthModifier = 8;
    private Bounds m_bounds;
    private Mesh m_mesh;

    private float distance;
    private GrassMeshProps nearProps;
    private GrassMeshProps farProps;
    private GrassMeshProps curProps;
    // Use this for initialization
    public GrassCell() { }

    public void Activate()
    {
    }

    public Mesh GetGrassMesh()
    {
        return m_mesh;
    }
    /// <summary>
    /// A null or destroyed mesh is ignored. Clear comes first and triangles last, so indices never
    /// refer to vertices that are not there yet.
    /// </summary>
    public void UpdateGrassMesh(Mesh mesh, bool near)
    {
        if (!mesh)
        {
            return;
        }
        curProps = near ? nearProps : farProps;
        mesh.Clear();
        mesh.vertices = curProps.bladeVerts;
        mesh.normals = curProps.bladeNormals;
        mesh.uv = curProps.bladeUvs;
        mesh.colors32 = curProps.bladeColors;
        mesh.triangles = curProps.bladeTris;
    }

    /// <summary>
    /// Far is built before near, and each build replaces m_mesh, so afterwards m_mesh holds the
    /// near geometry.
    /// </summary>
    public void InitializeGrassMeshProps()
    {
        farProps = InitializeGrassMeshParams(heightModifier, widthModifier, minBlades);
        nearProps = InitializeGrassMeshParams(1, 1, maxBlades);
    }
    public GrassMeshProps InitializeGrassMeshParams(float heightModifier, float widthModifier, int maxBladeCount)
    {
        // Sizes come from the reciprocals of the inverse maxima, so those fields must be nonzero.
        boundsHeight = new Vector3(0, 1 / m_InvMaxHeight, 0);
        boundsSize = new Vector3(1 / m_InvMaxWidth, 0, 1 / m_InvMaxWidth);

        // Each blade takes four vertices and six indices, two triangles.
        Vector3[] aVertices = new Vector3[maxBladeCount * 4];
        Vector2[] aUV = new Vector2[maxBladeCount * 4];
        Vector3[] aNormals = new Vector3[maxBladeCount * 4];
        Color32[] aColors = new Color32[maxBladeCount * 4];
        int[] aTriangles = new int[maxBladeCount * 6];

        for (int i = 0; i < maxBladeCount; i++)
        {
            // Quad triangles are (0,1,2) and (2,1,3); blade 2, for example, uses vertices 8–11 and
            // indices 12–17.
            var ti = i * 6;
            var vi = i * 4;
            aTriangles[ti + 0] = vi + 0;
            aTriangles[ti + 1] = vi + 1;
            aTriangles[ti + 2] = vi + 2;
            aTriangles[ti + 3] = vi + 2;
            aTriangles[ti + 4] = vi + 1;
            aTriangles[ti + 5] = vi + 3;
        }

        var v0 = srcTriVerts[0];
        var v1 = srcTriVerts[1];
        var v2 = srcTriVerts[2];

        Vector2 leftUV;
        Vector2 rightUV;
        Vector2 currentUV;
        int bladeCount = 0;
        for (int t = 0; t < grassTypeCount; t++)
        {
            // Weight times an equal share, with the share taken by integer division: 10 blades, 3
            // types and weight 0.5 give (int)(0.5 × 3) = 1 blade.
            int typeBladeCount = (int)(controlColor[t] * (1 * maxBladeCount / grassTypeCount));

            // Each type gets its own horizontal UV strip; with 4 types, type 1 spans 0.25 to 0.5.
            float uvLeft = (float)t / grassTypeCount;
            float uvRight = (1.0f / grassTypeCount) + uvLeft;

            float typeWidth = grasses[t].width * m_InvMaxWidth * widthModifier * 8;
            float typeHeight = grasses[t].height * m_InvMaxHeight * heightModifier;
            float typeHeightRandom = grasses[t].heightRandom * m_InvMaxHeight;
            float typeSpread = grasses[t].heightRandomSpread;
            Vector3 barycenter = GrassUtil.RandomBarycenter();

            int barycenterCount = -1;
            for (int i = 0; i < typeBladeCount; i++)
            {


                float ws = grasses[t].waveAmount + Random.value * grasses[t].waveAmountRandom;
                ws *= m_InvMaxWaveAmount;



                barycenterCount++;
                // Every third blade takes a new base point. The three blades of a group each move
                // 0.15 toward a different corner and 0.075 away from the other two, so the
                // coordinates still sum the same.
                if (i % 3 == 0)
                {
                    barycenter = GrassUtil.NotRandomBarycenter(i, typeBladeCount);
                }
                float density = 0.15f;
                switch (i % 3)
                {
                    case 0:
                        barycenter.x += density;
                        barycenter.y -= density/2;
                        barycenter.z -= density/2;
                        break;
                    case 1:
                        barycenter.y += density;
                        barycenter.x -= density/2;
                        barycenter.z -= density/2;
                        break;
                    case 2:
                        barycenter.z += density;
                        barycenter.y -= density/2;
                        barycenter.x -= density/2;
                        break;
                }

                basePosition = v0 * barycenter.x + v1 * barycenter.y + v2 * barycenter.z;
                // The normal depends only on the triangle, so all blades in the cell share it.
                baseNormal = Vector3.Cross(v1 - v0, v2 - v0);
                baseNormal.Normalize();

                float tX = typeWidth;
                float tY = 0.0f;
                // Blades in a group face about 0°, 60° and 120°; the ±2.5° jitter is multiplied
                // too, giving up to ±5° on the third.
                float angle = ((i % 3) * (60.0f + Random.Range(-2.5f, 2.5f))) * Mathf.Deg2Rad;
                // Rotates (typeWidth, 0) in XZ; the quad spans plus and minus this vector, so it
                // is 2 × typeWidth wide.
                transformation.x = tX * Mathf.Cos(angle) - tY * Mathf.Sin(angle);
                transformation.z = tX * Mathf.Sin(angle) + tY * Mathf.Cos(angle);

                leftPos = basePosition + transformation;
                rightPos = basePosition - transformation;

                // Noise is sampled at the base position scaled by the spread. Height is typeHeight
                // plus the random part times that noise, then multiplied by 10.
                float heightValue = Perlin.NoiseNormalized(basePosition.x * typeSpread, basePosition.z * typeSpread);
                float actualHeight = typeHeight + typeHeightRandom * heightValue;
                actualHeight *= 10;

                aVertices[bladeCount * 4 + 0] = leftPos;
                aVertices[bladeCount * 4 + 1] = rightPos;
                aVertices[bladeCount * 4 + 2] = new Vector3(leftPos.x, leftPos.y + actualHeight, leftPos.z);
                aVertices[bladeCount * 4 + 3] = new Vector3(rightPos.x, rightPos.y + actualHeight, rightPos.z);

                aNormals[bladeCount * 4 + 0] = baseNormal;
                aNormals[bladeCount * 4 + 1] = baseNormal;
                aNormals[bladeCount * 4 + 2] = baseNormal;
                aNormals[bladeCount * 4 + 3] = baseNormal;

                // Odd blades mirror their UV strip horizontally.
                int uv_flipflop = bladeCount & 1;
                if (uv_flipflop == 0)
                {
                    leftUV = new Vector2(uvLeft, 0);
                    rightUV = new Vector2(uvRight, 0);
                    currentUV = new Vector2(uvLeft, 1);
                    aUV[bladeCount * 4] = leftUV;
                    aUV[bladeCount * 4 + 1] = rightUV;
                    aUV[bladeCount * 4 + 2] = currentUV;
                    aUV[bladeCount * 4 + 3] = new Vector2(uvRight, 1);
                }
                else
                {
                    leftUV = new Vector2(uvRight, 0);
                    rightUV = new Vector2(uvLeft, 0);
                    currentUV = new Vector2(uvRight, 1);
                    aUV[bladeCount * 4] = leftUV;
                    aUV[bladeCount * 4 + 1] = rightUV;
                    aUV[bladeCount * 4 + 2] = currentUV;
                    aUV[bladeCount * 4 + 3] = new Vector2(uvLeft, 1);
                }

                // Red separates the left edge (0) from the right (typeWidth). Green and blue carry
                // height and wave only on the top pair. Alpha holds the noise value on all four
                // vertices.
                aColors[bladeCount * 4 + 0] = new Color(0 * typeWidth, 0, 0, heightValue);
                aColors[bladeCount * 4 + 1] = new Color(1 * typeWidth, 0, 0, heightValue);
                aColors[bladeCount * 4 + 2] = new Color(0 * typeWidth, actualHeight, ws, heightValue);
                aColors[bladeCount * 4 + 3] = new Color(1 * typeWidth, actualHeight, ws, heightValue);
                bladeCount++;
            }
        }

        // Unused vertices collapse onto vertex 0, so the triangles of unused blades have zero
        // area.
        if (maxBladeCount != bladeCount)
        {
            for (int i = bladeCount * 4; i < maxBladeCount * 4; i++)
            {
                aVertices[i] = aVertices[0];
            }
        }

        // The previous Mesh is destroyed before it is replaced, so each rebuild leaves no mesh
        // behind.
        if (m_mesh)
            Object.Destroy(m_mesh);
        m_mesh = new Mesh();
        m_mesh.vertices = aVertices;
        m_mesh.normals = aNormals;
        m_mesh.uv = aUV;
        m_mesh.colors32 = aColors;

        m_bounds.max += boundsHeight;
        m_bounds.size += boundsSize;

        m_mesh.triangles = aTriangles;
        return new GrassMeshProps(aVertices, aUV, aColors, aNormals, aTriangles);
    }

    /// <summary>
    /// Sets only maxBlades; nothing changes until InitializeGrassMeshProps runs again.
    /// </summary>
    public void setBladeCount(int count)
    {
        maxBlades = count;
    }
}
