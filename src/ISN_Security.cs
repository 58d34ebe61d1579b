/*
 * A singleton component whose three event handlers receive text and do nothing.
 */
using UnityEngine;

public class ISN_Security : SingletonMonoBehaviour<ISN_Security> {
    void Event_ReceiptLoaded(string text) {
    }

    void Event_GUIDLoaded(string text) {
    }

    void Event_ReceiptRefreshRequestReceived(string text) {
    }
}
