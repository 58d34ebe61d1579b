using UnityEngine;
using WellFired;

/// <summary>
/// Holds no members or behaviour.
/// </summary>
public class USC_TestDialoge : MonoBehaviour 
{
    
}
