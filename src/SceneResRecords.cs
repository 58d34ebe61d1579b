using UnityEngine;

/// <summary>
/// The root of a loaded scene's objects (SceneLoad): the scene's parts are found under its
/// transform (e.g. "MapScene/[Buildings]").
/// </summary>
public class SceneResRecords : MonoBehaviour
{
    public string sceneName;
}
