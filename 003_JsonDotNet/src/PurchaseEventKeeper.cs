/*
 * Holds one purchase event's type, timestamp, name and amount; Clone returns a new instance with
 * all four properties copied.
 */
using System;

public class PurchaseEventKeeper : ICloneable {
  public string PurchaseType { get; set; }

  public string TimeStamp { get; set; }

  public string PurchaseName { get; set; }

  public float Ammount { get; set; }

  public object Clone() {
    return new PurchaseEventKeeper() {
      PurchaseType = PurchaseType,
      TimeStamp = TimeStamp,
      PurchaseName = PurchaseName,
      Ammount = Ammount
    };
  }
}
