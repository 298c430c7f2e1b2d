/*
 * Unity component that holds only a KeeperName string, set in the Inspector.
 */
using UnityEngine;

public class BaseKeeperView : MonoBehaviour {

  public string KeeperName;
}
