/*
 * Animates a mesh into a Perlin-noise wave field and lets other objects sample the same height
 * through FindHeight. Start caches the shared mesh's vertices and disables the component when
 * there is no mesh. Each Update moves every vertex to world space, recomputes its local y from the
 * world x and z, and writes the vertices back to the shared mesh.
 */
using UnityEngine;

public class Waves : MonoBehaviour
{

    public float waveHeight = 1;
    public float waveFrequency = 1;
    private float current_time = 0;
    public float speed = 1;
    public Vector2 origin = Vector2.zero;

    private Vector2 tmp = Vector2.zero;
    private Vector3[] vertices;
    /// <summary>
    /// Advanced each Update by deltaTime times speed, but FindHeight animates with current_time
    /// instead.
    /// </summary>
    public float time = 0;
    private MeshFilter meshFilter;
    private Mesh mesh;
    // Use this for initialization
    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            this.enabled = false;
            return;
        }
        mesh = meshFilter.sharedMesh;

        if (mesh == null)
        {
            this.enabled = false;
            return;
        }
        vertices = mesh.vertices;
    }

    // Update is called once per frame
    void Update()
    {
        // current_time is Time.time, and FindHeight adds it to the noise row, so the surface
        // changes over time.
        current_time = Time.time;
        Matrix4x4 mat = transform.localToWorldMatrix;
        time += Time.deltaTime * speed;
        Vector3 p;
        for (int n = 0; n < vertices.Length; ++n)
        {
            p = mat.MultiplyPoint(vertices[n]);
            // Heights are sampled at world x and z but stored in the vertex's local y.
            vertices[n].y = FindHeight(p.x, p.z);
        }
        mesh.vertices = vertices;
    }

    /// <summary>
    /// Works from the point's offset to origin. radius is the squared distance, dis grows with it,
    /// and denta also scales with the angle in degrees. Example with origin (0, 0), frequency 1 and
    /// point (3, 4): radius is 25, dis is 2.5, the angle is about -143.13, and denta is about
    /// -143.13 * 0.5 / 36 ≈ -1.99.
    /// </summary>
    public float FindHeight(float x, float y)
    {
        tmp.x = x - origin.x;
        tmp.y = y - origin.y;
        float angle = Mathf.Atan2(origin.x - x, origin.y - y) * Mathf.Rad2Deg;
        float radius = tmp.sqrMagnitude;
        float dis = waveFrequency * radius / 10;


        float denta = waveFrequency * angle * (dis / 5) / 36.0f;
        // PerlinNoise returns roughly 0 to 1, so heights range from about 0 to waveHeight.
        return Mathf.PerlinNoise(denta, dis + current_time) * waveHeight;
    }
}
