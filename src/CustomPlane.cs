/*
 * Builds a flat grid mesh of (rows+1)×(columns+1) vertices with one shared normal and optional
 * UVs, then assigns it to the MeshFilter. Start builds the mesh when none is assigned or when
 * animation is on, and tints an instance material when color is not white. LateUpdate can ripple
 * the vertices' x and scroll the UVs, writing the positions into tempVertices so the base grid is
 * reused each frame. That needs GameStatusSingleplayer, and Start disables the component when it
 * is absent. Cleanup, run on destroy, frees the generated mesh and any tinted material.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomPlane : MonoBehaviour
{
	/// <summary>
	/// Columns run along local z and rows along local x, because the vertex loop maps row y to
	/// pos.x.
	/// </summary>
	public int columns = 32;
	public int rows = 32;
	public float length = 10f;
	public Vector2 scale = Vector2.one;
    public bool useUV = false;
    public Vector2 uvSize = Vector2.one;        //wielkosc obszaru na teksturze
    public Vector2 uvStart = Vector2.zero;      //poczatek obszaru (uwaga Y jest flipniete)
    public bool repeatUV = false;
    public float repeatLength = 1f;             // powtarzaj wektory jeśli przekroczą daną skale
    public Vector3 initialOffset;
    public Vector3 initialRotation = Vector3.zero;
    public Vector2 uvAnimSpeed = Vector2.zero;
    public Color color = Color.white;
    public bool showNormal = false;
    public float animSpeed = 0f;                // animacja - nie działa dla shaderów ! wyłącz normal mapping

    private int[] triangles; 
    private Vector3[] vertices;
	private Vector2[] uv;
    /// <summary>
    /// Animated copy of vertices, so each frame's ripple starts from the unmodified grid.
    /// </summary>
    private Vector3[] tempVertices;

    private MeshFilter meshFilter;
    /// <summary>
    /// Set when Start reads renderer.material, which creates a per-object material that Cleanup
    /// must destroy.
    /// </summary>
    private bool changedColor = false;

    public Mesh mesh;


	void Start ()
	{
        // nie twórz jezeli bezpośrednio tworzymy plane w edytorze
	    if (!mesh || animSpeed > 0f) 
	    {
            // An inspector-assigned mesh is kept unless animation is on, because LateUpdate needs
            // the vertices, uv and tempVertices arrays that only CreatePlane fills.
            CreatePlane();
        }

        if (color != Color.white)
        {
            changedColor = true;
            renderer.material.color = color;
        }

        // Pause state and game time for LateUpdate come from this instance, so without it the
        // component turns itself off.
        if (!GameStatusSingleplayer.instance)
        {
            enabled = false;
            return;
        }
	}
	
	[ContextMenu("Create Plane")]
	public void CreatePlane ()
	{
        meshFilter = gameObject.GetComponent<MeshFilter>();

        // czyszczenie
        if (mesh) DestroyImmediate(mesh);

		// Any previous mesh is destroyed first so that rebuilds do not leak meshes.
		mesh = new Mesh();
		mesh.Clear();

        // ustawienia 
		Vector2 gridSize = new Vector2(1f / rows, 1f / columns);
        // Cell size: length 10, scale 1 and 32 rows give 10/32 = 0.3125 units per cell.
        Vector2 LG = Vector2.Scale(length * scale, gridSize);
        // Start corner at -length/2 on x and z (scaled), so the grid is centred on the origin
        // before initialOffset; y is forced to 0.
        Vector3 CG = -(length * Vector3.one) / 2f;
        CG.x *= scale.x;
        CG.y = 0f;
        CG.z *= scale.y;
        CG += initialOffset;

        // wymiary
        vertices = new Vector3[(rows + 1) * (columns + 1)];
        tempVertices = new Vector3[(rows + 1) * (columns + 1)];

        Vector3[] normals = new Vector3[vertices.Length];
        uv = null;
        // Two triangles per cell make six indices, so 32×32 cells need 6144.
        triangles = new int[columns * rows * 6];

        // tekstura
        if (useUV)
        {
            uv = new Vector2[vertices.Length];   
        }
        
        // wertykalizacja
        int tri = 0;
        Vector3 pos;
        Vector3 normal = Vector3.up;
        Vector2 uvTemp;
        Quaternion q = Quaternion.identity;
        bool useRotation = false;
        // The rotation is used only when any Euler angle is nonzero; the normal gets the same
        // quaternion so lighting matches the tilted grid.
        if (initialRotation.sqrMagnitude > 0f)
        {
            q = Quaternion.Euler(initialRotation);
            useRotation = true;
        }

        normal = q*normal;

        // pomocnicza skala dla tesktury
        float UVscale = 1f;

        // powtarzaj UV jeśli outside
        if (repeatUV)
        {
            // u then spans world x scale over repeatLength: a scale of 4 with repeatLength 1 lets
            // u reach 4 before the flip.
            UVscale = transform.lossyScale.x / repeatLength;
        }

        // ustawianie pozycji i normalnych + UV
        for (int y = 0; y <= rows; y++)
        {
            for (int x = 0; x <= columns; x++)
            {
                // Vertex index is y*(columns+1)+x, matching the triangle indexing below.
                pos.x = y * LG.x + CG.x;
                pos.y = CG.y;
                pos.z = x * LG.y + CG.z;

                if (useRotation)
                {
                    pos = q * pos;
                }

                vertices[tri] = pos;
                normals[tri] = normal;

                // uv (flip y coordinates)
                if (useUV)
                {
                    // Corner (0,0) flips to (1,1). With uvSize (0.5,0.5) and uvStart (0,0) it
                    // becomes (0.5,1), so uvStart.y counts from the top of the texture.
                    uvTemp.x = y * UVscale / rows ;
                    uvTemp.y = x / (float)columns;
                    uvTemp = Vector2.one - uvTemp;      //flip
                    uvTemp = Vector2.Scale(uvTemp, uvSize);
                    uvTemp.x += uvStart.x;
                    uvTemp.y += 1f - uvStart.y - uvSize.y;
                    uv[tri] = uvTemp;
                }

                tri++;
            }
        }

        // ustalanie triangle
        tri = 0;
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                int index = 6*tri;
                // Each cell uses vertices (y,x), (y,x+1), (y+1,x) and then (y,x+1), (y+1,x+1),
                // (y+1,x), wound the same way so both triangles face together.
                triangles[index] = (columns+1)*y + x;
                triangles[index+1] = (columns+1) * y + (x+1);
                triangles[index+2] = (columns + 1) * (y + 1) + x;

                triangles[index+3] = (columns + 1) * y + (x + 1);   
                triangles[index+4] = (columns + 1) * (y + 1) + (x + 1); 
                triangles[index+5] = (columns + 1) * (y + 1) + x; 
                tri++;
            }
        }


        // ustawienia mesh
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = triangles;

        // uv
        mesh.uv = uv;
        mesh.Optimize();

        // calculate bounds
        mesh.RecalculateBounds();       

        // przypisz mesh
        meshFilter.mesh = mesh;
	}

    public void Cleanup()
    {
        // The material is destroyed only if Start tinted it; the mesh reference is nulled so a
        // second Cleanup does nothing.
        if (changedColor && renderer && renderer.material)
        {
            Destroy(renderer.material);
        }

        if (mesh != null)
        {
            DestroyImmediate(mesh);
            mesh = null;
        }
    }

	void OnDestroy ()
	{
        Cleanup();
	}
	
    void LateUpdate()
    {
        if (GameStatusSingleplayer.instance && GameStatusSingleplayer.instance.IsPaused())
        {
            return;
        }

        // Animation also needs UVs, so with useUV off nothing moves.
        if (animSpeed > 0f && vertices.Length > 0 && uv != null && uv.Length > 0)
        {
            // animacja - nie działa dla shaderów ! 
            // wyłącz normal mapping, lub napisz swój shader
            int i = 0;
            {
                Vector3 v;

                for (int y = 0; y <= rows; y++)
                {
                    for (int x = 0; x <= columns; x++)
                    {
                        v = vertices[i];
                        // Phase grows with column and game time and wraps into [0, π), and
                        // squaring sweeps the sine faster late in each cycle; x is scaled between
                        // 1.6 and 2.4.
                        float mod = animSpeed * x * GameStatusSingleplayer.instance.GameTime();
                        mod = Mathf.Repeat(mod, Mathf.PI);
                        mod = 2f * mod * mod;
                        v.x *= 2f + 0.4f * Mathf.Sin(mod);

                        // UV offsets accumulate in uv itself, so the scroll persists and grows
                        // frame after frame.
                        uv[i] += uvAnimSpeed * GameStatusSingleplayer.realtimeDelta;

                        tempVertices[i] = v;

                        i++;
                    }
                }
            }
            
            mesh.uv = uv;
            mesh.vertices = tempVertices;
        }
    }
                
    void OnDrawGizmos()
    {
        if (showNormal)
        {
            Vector3 normal = Vector3.up;
            if (initialRotation.sqrMagnitude > 0f)
            {
                normal = Quaternion.Euler(initialRotation) * normal;
            }
            // The gizmo combines initialRotation with the object's rotation and draws the normal 2
            // units long.
            normal = transform.rotation * normal;

            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, transform.position + normal*2f);
        }
    }
}
