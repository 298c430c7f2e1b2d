/*
 * Server connect result popup used under its own type, with no added behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftsAddRezultPopup : ServerConnectResultPopup {

}
