/*
 * Turns every non-null object in ActiveList off on BeginPlay and back on on EndPlay; null or
 * destroyed entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideObject : MonoBehaviour
{
    public List<GameObject> ActiveList = new List<GameObject>();
    public void BeginPlay()
    {
        foreach (var item in ActiveList)
        {
            if(item != null)
            {
                item.SetActive(false);
            }
        }
    }
    public void EndPlay()
    {
        foreach (var item in ActiveList)
        {
            if (item != null)
            {
                item.SetActive(true);
            }
        }
    }
}
