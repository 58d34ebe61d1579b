/*
 * Each time the object is enabled, it waits time seconds and then deactivates its own GameObject,
 * so it can be enabled again later.
 */
using UnityEngine;
using System.Collections;

public class DisableObject : MonoBehaviour {

    public float time = 2.0f;

    private void OnEnable()
    {
        StartCoroutine(DisableSelf());
    }

    IEnumerator DisableSelf()
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
