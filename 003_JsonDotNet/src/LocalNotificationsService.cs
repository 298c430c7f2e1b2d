/*
 * Schedules three kinds of local notification and keeps a per-type flag so each kind is scheduled
 * at most once until cancelled. A Send method schedules only when push is enabled in player data
 * and its flag is clear, then sets the flag; CancelNotification clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotificationsService {
  /// <summary>
  /// Keyed by NotificationTypes cast to int; the indexer throws for any other key, including in
  /// CancelNotification.
  /// </summary>
  public static Dictionary<int, bool> NotificationsOperating = new Dictionary<int, bool> {
          {(int)NotificationTypes.AllResourcesFull, false},
          {(int)NotificationTypes.TradeTrainReady, false},
          {(int)NotificationTypes.ReturnToGame, false}
      };

  public static void SendAllResourcesFull(long timeInSec) {
    // Delays of one second or less are ignored, as are repeats while this type's flag is set.
    if ((timeInSec > 1) && (!NotificationsOperating[(int)NotificationTypes.AllResourcesFull]) && PlayerData.Instance.PushActive) {
      NotificationsOperating[(int)NotificationTypes.AllResourcesFull] = true;
      LocalNotification.SendNotification(
            (int)NotificationTypes.AllResourcesFull,
            timeInSec,
            "Full resources",
            "All resources are full, come collect them",
            new Color32(255, 136, 136, 255),
            true,
            true,
            true,
            string.Empty,
            LocalNotification.NotificationExecuteMode.Inexact);
    }
  }

  public static void SendTradeTrainReady(long timeInSec) {
    if ((timeInSec > 1) && (!NotificationsOperating[(int)NotificationTypes.TradeTrainReady]) && PlayerData.Instance.PushActive) {
      NotificationsOperating[(int)NotificationTypes.TradeTrainReady] = true;
      LocalNotification.SendNotification(
            (int)NotificationTypes.TradeTrainReady,
            timeInSec,
            "Ships returned",
            "Your ships have returned from a trade mission",
            new Color32(255, 136, 136, 255),
            true,
            true,
            true,
            "notify_icon_big",
            LocalNotification.NotificationExecuteMode.Inexact);
    }
  }

  public static void SendReturnToGame() {
    if (!NotificationsOperating[(int)NotificationTypes.ReturnToGame] && PlayerData.Instance.PushActive) {
      // Fixed delay: 2 × 24 × 3600 = 172800 seconds, two days.
      long time = 2L * 24L * 3600L;
      NotificationsOperating[(int)NotificationTypes.ReturnToGame] = true;
      LocalNotification.SendNotification(
            (int)NotificationTypes.ReturnToGame,
            time,
            "Return to game",
            "Your civilization needs your guidance! Return to it now",
            new Color32(255, 136, 136, 255),
            true,
            true,
            true,
            "notify_icon_big",
            LocalNotification.NotificationExecuteMode.Inexact);
    }
  }

  public static void CancelNotification(int notifType) {
    // Cancels only when the flag is set, so a cancel before any send does nothing.
    if (NotificationsOperating[notifType]) {
      LocalNotification.CancelNotification(notifType);
      NotificationsOperating[notifType] = false;
    }
  }
}
