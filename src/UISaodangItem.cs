/*
 * Holds a list item's labels, three-star flag and UIItemEx, with a normal/locked state enum.
 */
using UnityEngine;

public class UISaodangItem : MonoBehaviour
{
    public GameObject threeStarFlag;

    public UILabel name;
    public UILabel nameGrey;
    public UILabel vip;
    public UIItemEx itemEx;

    public enum State
    {
        normal,
        locked,
    }


}
