/*
 * Turns a mesh inside out on start. Every normal is negated, and in each submesh each triangle's
 * first two indices are swapped so its winding flips. A MeshCollider, if present, is then pointed
 * at the changed mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
  void Start()
  {
    MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
    if (filter != null)
    {
      // filter.mesh gives this object its own mesh instance, so the edits do not change the shared
      // asset.
      Mesh mesh = filter.mesh;

      Vector3[] normals = mesh.normals;
      for (int i = 0; i < normals.Length; i++)
        normals[i] = -normals[i];
      mesh.normals = normals;

      for (int m = 0; m < mesh.subMeshCount; m++)
      {
        int[] triangles = mesh.GetTriangles(m);
        for (int i = 0; i < triangles.Length; i += 3)
        {
          int temp = triangles[i + 0];
          triangles[i + 0] = triangles[i + 1];
          triangles[i + 1] = temp;
        }
        mesh.SetTriangles(triangles, m);
      }
    }

    // Update the mesh collider with the new changes
    MeshCollider meshCollider = GetComponent<MeshCollider>();
    if (meshCollider != null)
      meshCollider.sharedMesh = filter.mesh;
  }
}
