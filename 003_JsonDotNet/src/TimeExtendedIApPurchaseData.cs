/*
 * Holds a time-limited purchase's start and last-add dates, duration in days, daily bonus,
 * resource id and removal flag; Clone copies all six into a new instance.
 */
using System;

public class TimeExtendedIApPurchaseData : ICloneable {
  public DateTime StartDate { get; set; }

  public DateTime LastAddDate { get; set; }

  public int DaysOfWork { get; set; }

  public int DailyBonusAmmount { get; set; }

  public string ResourceId { get; set; }

  public bool NeedToRemove { get; set; }

  public object Clone() {
    return new TimeExtendedIApPurchaseData() {
      StartDate = StartDate,
      LastAddDate = LastAddDate,
      DaysOfWork = DaysOfWork,
      DailyBonusAmmount = DailyBonusAmmount,
      ResourceId = ResourceId,
      NeedToRemove = NeedToRemove
    };
  }
}
