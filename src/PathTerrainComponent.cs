/*
 * Base behaviour that holds a path terrain for subclasses and exposes it read-only.
 */
using UnityEngine;
using SimpleAI.Navigation;

public abstract class PathTerrainComponent : MonoBehaviour
{
    protected IPathTerrain m_pathTerrain;
    public IPathTerrain PathTerrain
    {
        get { return m_pathTerrain; }
    }
}
