/*
 * A component with only an empty parameterless constructor and no other behaviour.
 */
using UnityEngine;

public class TestSkill : MonoBehaviour
{
    public TestSkill()
    {
    }
}
