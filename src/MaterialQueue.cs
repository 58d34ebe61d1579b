using UnityEngine;

/// <summary>
/// Marks an object whose materials keep their own render queue (SetQueue leaves them alone).
/// </summary>
public class MaterialQueue : MonoBehaviour
{
}
