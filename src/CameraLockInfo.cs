/*
 * Holds three per-axis lock flags for a GameObject and has no behaviour of its own.
 */
using UnityEngine;

public class CameraLockInfo : MonoBehaviour
{
    public bool m_lockx;
    public bool m_locky;
    public bool m_lockz;
}
