/*
 * Plain record of one player's display data and initiator flag.
 */
using UnityEngine;

public class InitiateData{
    public string name;
    public string heroId;
    public string heroIcon;
    public int level;
    public int capacity;
    public string icon;
    public long userID;
    public bool isInitiating;
}
