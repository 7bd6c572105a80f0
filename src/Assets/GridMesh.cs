/*
 * Builds one flat rectangle at startup, sized sizeX by sizeY cells of gridScale units, with UVs
 * spanning the whole texture. Awake fills the vertex, UV and index arrays, assembles the Mesh, and
 * attaches it to the MeshFilter of a copy of meshTemplate parented under this object, so the
 * template must carry a MeshFilter.
 */
using UnityEngine;

/// <summary>
/// This modul creates a quad mesh that we can set the texture of
/// </summary>
public class GridMesh : MonoBehaviour {

    /// <summary>
    /// Contains width and height respectively
    /// </summary>
    public int sizeX;
    public int sizeY;
    public float gridScale;
    /// <summary>
    /// Z-position of the mesh
    /// </summary>
    public float posZ;
    public GameObject meshTemplate;

    /// <summary>
    /// Construct the mesh with the given settings
    /// </summary>
    void Awake()
    {
        // The vertex positions of the mesh
        // 3 ___2
        //  |  /|
        //  | / |
        //  |/__|
        //  0   1
        Vector3[] vertices = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        // The six indices form two triangles that share the diagonal from vertex 1 to vertex 3.
        // The order 0,3,1 and 1,3,2 is clockwise when seen from negative Z, which is the side
        // Unity renders as the front face.
        int[] indices = new int[6];

        vertices[0] = new Vector3(0, 0, 0);
        uv[0] = new Vector2(0, 0);
        vertices[1] = new Vector3(sizeX * gridScale, 0, 0);
        uv[1] = new Vector2(1, 0);
        vertices[2] = new Vector3(sizeX * gridScale, sizeY * gridScale, 0);
        uv[2] = new Vector2(1, 1);
        vertices[3] = new Vector3(0, sizeY * gridScale, 0);
        uv[3] = new Vector2(0, 1);

        indices[0] = 0;
        indices[1] = 3;
        indices[2] = 1;
        indices[3] = 1;
        indices[4] = 3;
        indices[5] = 2;

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = indices;
        mesh.uv = uv;

        mesh.Optimize(); // Just in case

        // Create GameObject using provided template
        GameObject field = Instantiate(meshTemplate, new Vector3(0, 0, 0), Quaternion.identity);
        field.name = meshTemplate.name;
        // Attach mesh to object
        field.GetComponent<MeshFilter>().mesh = mesh;

        // Make new object in a child of the grid
        field.transform.parent = gameObject.transform;
        // The half-cell offset centres cell i on i*gridScale. For example, with gridScale 1 and
        // sizeX 10 the quad spans x from -0.5 to 9.5.
        field.transform.position = new Vector3(-gridScale / 2, -gridScale / 2, posZ);
    }
}
