/*
 * Builds a flat ribbon mesh along a polyline. AddPoints stores the positions in local space, and
 * Build then makes two vertices per point, offset sideways by half of lineWidth, with UVs running
 * from 0 to 1 along the length and two triangles per segment. AddPoints must run before Build,
 * because the other methods read points.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
public class Line : MonoBehaviour {

    private Mesh mesh;
    public float lineWidth = 1f;
    private Vector3[] points;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Build()
    {
        mesh = new Mesh();
        gameObject.GetComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = GetVerts();
        mesh.uv = GetUVs();
        mesh.triangles = GetTris();
        mesh.RecalculateNormals();
    }

    Vector3[] GetVerts()
    {
        // Point i gets a side pair at indices 2i and 2i+1. The last point has no next point, so it
        // reuses the final segment's direction, which means at least two points are needed.
        Vector3[] verts = new Vector3[points.Length * 2];

        // fill from 0 to total - 1
        for (int pos = 0; pos < points.Length-1; pos++)
        {
            Vector3 toNext = (points[pos + 1] - points[pos]).normalized;

            int arrayPos = pos * 2;

            verts[arrayPos] = points[pos];
            verts[arrayPos] += Vector3.Cross(Vector3.up, toNext) * lineWidth / 2;

            verts[arrayPos + 1] = points[pos];
            verts[arrayPos + 1] += Vector3.Cross(toNext, Vector3.up) * lineWidth / 2;
        }
        int j = points.Length - 1;
        Vector3 tojNext = (points[j] - points[j - 1]).normalized;
        verts[j * 2] = points[j];
        verts[j * 2] += Vector3.Cross(Vector3.up, tojNext) * lineWidth / 2;

        verts[(j * 2) + 1] = points[j];
        verts[(j * 2) + 1] += Vector3.Cross(tojNext, Vector3.up) * lineWidth / 2;

        return verts;
    }

    Vector2[] GetUVs()
    {
        Vector2[] uvs = new Vector2[points.Length * 2];

        for (int pos = 0; pos < points.Length; pos++)
        {
            int arrayPos = pos * 2;

            // For 21 points, point 10 gives u = 10/20 = 0.5.
            float dist = Mathf.Clamp01((float)pos / (points.Length - 1));
            uvs[arrayPos] = new Vector2(dist, 0);
            uvs[arrayPos + 1] = new Vector2(dist, 1);
        }

        return uvs;
    }

    public int[] GetTris()
    {
        int[] tris = new int[(points.Length - 1) * 6];

        for (int triPos = 0; triPos < tris.Length / 6; triPos++)
        {
            // Segment i joins pair i to pair i+1 as a quad split into two triangles that share
            // vertices 2i+1 and 2i+2.
            tris[triPos * 6 + 0] = triPos * 2;
            tris[triPos * 6 + 1] = triPos * 2 + 1;
            tris[triPos * 6 + 2] = triPos * 2 + 2;

            tris[triPos * 6 + 3] = triPos * 2 + 2;
            tris[triPos * 6 + 4] = triPos * 2 + 1;
            tris[triPos * 6 + 5] = triPos * 2 + 3;
        }

        return tris;
    }

    public void AddPoints(Vector3[] poses)
    {
        List<Vector3> verts = new List<Vector3>();
        foreach (Vector3 v in poses)
        {
            // The input arrives in world space and is stored relative to this transform, because
            // mesh vertices are local.
            verts.Add(transform.worldToLocalMatrix.MultiplyPoint(v));
        }

        this.points = verts.ToArray();
    }
}
