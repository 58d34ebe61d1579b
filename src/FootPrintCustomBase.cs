/*
 * Empty MonoBehaviour base that both footprint component types derive from.
 */
using UnityEngine;

public class FootPrintCustomBase : MonoBehaviour
{
}
