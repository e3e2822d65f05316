/*
 * Gives a LineRenderer a matching MeshCollider. Awake fills in missing references and makes one
 * reusable Mesh, and BakeMesh copies the line's current shape into it, so call it after the points
 * change.
 */
using DG.Tweening;
using UnityEngine;

public class LineRendererToMesh : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public MeshCollider meshCollider;
    private Mesh mesh;

    void Awake()
    {
        if (lineRenderer == null)
        {
            lineRenderer = GetComponent<LineRenderer>();
        }

        if (meshCollider == null)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }

        mesh = new Mesh();
    }

    public void BakeMesh()
    {
        lineRenderer.BakeMesh(mesh, Camera.main, true);
        // Assigning the mesh again after each bake is what makes the collider use the new shape.
        meshCollider.sharedMesh = mesh;
    }
}
