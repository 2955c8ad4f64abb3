using UnityEngine;

/// <summary>
/// Builds a flat mesh from the first path of the polygon collider so visuals match physics.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(PolygonCollider2D))]
public class MeshObject : MonoBehaviour 
{
    private PolygonCollider2D polygonCollider;
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    void Start() 
	{
        polygonCollider = GetComponent<PolygonCollider2D>();
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();

        // Runs once at Start in edit and play mode; later collider edits need a restart to
        // rebuild.
        CreateMesh();
    }
	
	void Update () 
	{
        
		
	}

    private void CreateMesh()
    {
        // get vertices
        Vector3[] meshVertices;
        // Vertices and triangles both come from path 0, so indices line up one-to-one.
        RetrieveMeshVertices(out meshVertices);

        // get nomral and uvs
        Vector3[] meshNormals;
        Vector2[] meshUVs;
        PopulateMeshNormalsAndUVs(out meshNormals, out meshUVs, meshVertices);

        // get triangles
        int[] meshTriangles;
        GenerateTriangles(out meshTriangles);

        // create mesh and apply vertices, uv and normals
        Mesh newMesh = new Mesh();
        newMesh.vertices = meshVertices;
        newMesh.triangles = meshTriangles;
        newMesh.uv = meshUVs;
        newMesh.normals = meshNormals;

        meshFilter.mesh = newMesh;

    }

    // gets the save of the points from PolygonCollider2D to be used as verticies on the mesh
    private void RetrieveMeshVertices(out Vector3[] meshVertices)
    {
        // Only the first path is used; other paths are ignored.
        Vector2[] path = polygonCollider.GetPath(0);
        meshVertices = new Vector3[path.Length];

        //the collider2D will discard z coordinate so we insert manually there 
        for (int i = 0; i < path.Length; i++)
        {
            meshVertices[i] = new Vector3(path[i].x, path[i].y, 0);
        }
    }

    // loop through the path and create a normalized x and y coordinate for the uv that can be used to 
    // map the texture or edit it
    private void PopulateMeshNormalsAndUVs(out Vector3[] meshNormals, out Vector2[] meshUVs, Vector3[] meshVertecies)
    {
        int meshVertecyCount = meshVertecies.Length;

        meshNormals = new Vector3[meshVertecyCount];
        meshUVs = new Vector2[meshVertecyCount];

        for(int i = 0; i < meshVertecyCount; i++)
        {
            // All normals face +z for the flat polygon.
            meshNormals[i] = Vector3.forward;
            // UVs equal raw local coordinates, so a repeating texture tiles at one unit per
            // repeat.
            meshUVs[i] = new Vector2(meshVertecies[i].x, meshVertecies[i].y);
        }
    }

    private void GenerateTriangles(out int[] meshTriangles)
    {
        Vector2[] path = polygonCollider.GetPath(0);
        Triangulator triangulator = new Triangulator(path);
        meshTriangles = triangulator.Triangulate();
    }
}
