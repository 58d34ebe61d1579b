/*
 * Shows a rating by activating the first num objects of starObjList and deactivating the rest,
 * touching only those whose state changes. Example: with 5 stars, 3 shows stars 0 to 2, 7 shows
 * all, and 0 hides all.
 */
using UnityEngine;
using Csv;
public class UIStarManager : MonoBehaviour
{
    public GameObject[] starObjList;


    public void Init(int num)
    {
        int count = 0;
        for (int i = 0; i < num; i++)
        {
           
            if (i >= starObjList.Length)
            {
                break;
            }
            else
            {
                if (!starObjList[i].activeSelf)
                {
                    starObjList[i].SetActive(true);
                }
            }
            count++;
        }
        for (int i = count; i < starObjList.Length; i++)
        {
            if (starObjList[i].activeSelf)
            {
                starObjList[i].SetActive(false);
            }
        }
    }

}
