/*
 * Shows the first star sprites and hides the rest. For example, a star value of 2 with five
 * sprites shows indexes 0–1 and hides 2–4.
 */
using UnityEngine;

public class UIEquipStar : MonoBehaviour
{
    public UISprite[] stars;

    public void Init(int star)
    {
        int i = 0;
        for (; i < star; i++)
        {
            stars[i].gameObject.SetActive(true);
        }
        for (int j = i; j < stars.Length; j++)
        {
            stars[j].gameObject.SetActive(false);
        }
    }
}
