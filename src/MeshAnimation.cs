/*
 * Scrolls a mesh's texture by shifting its UV coordinates every frame, horizontally or vertically
 * at speed units per second, with reverse flipping the sign. Start disables the component unless
 * it finds a renderer, a filter, a textured material and a non-static object, then caches the mesh
 * and its UVs for Update to change.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class MeshAnimation : MonoBehaviour
{
    public enum Direction { Horizontal, Vertical }

    public bool reverse;
    public float speed;
    public Direction direction;

    MeshRenderer meshRenderer;
    MeshFilter MeshFilter;
    Mesh mesh;
    Vector2[] uvs = null;
    
    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        if(meshRenderer == null)
        {
            enabled = false;
            return;
        }
        MeshFilter = GetComponent <MeshFilter>();
        if(MeshFilter == null)
        {
            enabled = false;
            return;
        }
        if (meshRenderer.sharedMaterial == null || meshRenderer.sharedMaterial.mainTexture == null)
        {
            enabled = false;
            return;
        }
        if (gameObject.isStatic)
        {
            Debuger.LogError("静态物体不能添加脚本, MeshAnimation。 name=" + gameObject.name);
            enabled = false;
            return;
        }
       // MeshFilter.mesh gives this object its own mesh instance, so the UV changes do not reach
       // other objects sharing the original mesh.
       mesh = MeshFilter.mesh;
       uvs = mesh.uv;
    }

    void Update()
    {
       ChangeMeshUV();
    }

    void ChangeMeshUV()
    {
        if (mesh == null)
        {
            return;
        }
        // Offsets accumulate in the cached uvs, e.g. speed 0.5 at 50 frames per second moves 0.01
        // per frame; the vertical case subtracts, so a positive speed moves y down.
        float newOffset = reverse ? -speed * Time.deltaTime : speed * Time.deltaTime;

        switch (direction)
        {
            case Direction.Vertical:
                for (int uvIndex = 0; uvIndex < uvs.Length; uvIndex++)
                {
                    uvs[uvIndex].y -= newOffset;
                }
                break;
            case Direction.Horizontal:
                for (int uvIndex = 0; uvIndex < uvs.Length; uvIndex++)
                {
                    uvs[uvIndex].x += newOffset;
                }
                break;

        }
        mesh.uv = uvs;
    }
}
