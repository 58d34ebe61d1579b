/*
 * Activity-column page that takes on UIHotWordLayout's behaviour unchanged.
 */
using UnityEngine;

public class UIActivityColumnLayout : UIHotWordLayout
{

}
