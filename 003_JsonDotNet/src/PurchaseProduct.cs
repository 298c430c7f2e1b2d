/*
 * Store product record: store identifiers, plus the localized price as a decimal and its currency
 * code.
 */
using UnityEngine;

public class PurchaseProduct
{
    #region Public properties

    public string StoreId { get; set; }
    public string DefinitionId { get; set; }

    public decimal Price { get; set; }

    public string CurrencyType { get; set; }
    #endregion
}
