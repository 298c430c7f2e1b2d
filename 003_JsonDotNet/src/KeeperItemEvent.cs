/*
 * UnityEvent types carrying a single keeper item or a list of them.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class KeeperItemEvent : UnityEvent<KeeperItem> {}
public class KeeperItemsEvent : UnityEvent<List<KeeperItem>> {}
