/*
 * Bundles the vertex, UV, color, normal and index arrays of one grass mesh; the constructor stores
 * the given array references and never sets bladeUv2.
 */
using UnityEngine;

public class GrassMeshProps 
{
    public Vector3[] bladeVerts;
    public Vector2[] bladeUvs;
    public Vector2[] bladeUv2;
    public Color32[] bladeColors;
    public Vector3[] bladeNormals;
    public int[] bladeTris;

    public GrassMeshProps(Vector3[] bv, Vector2[] buvs, Color32[] bc, Vector3[] bn, int[] bt)
    {
        bladeVerts = bv;
        bladeUvs = buvs;
        bladeColors = bc;
        bladeNormals = bn;
        bladeTris = bt;
    }
}
