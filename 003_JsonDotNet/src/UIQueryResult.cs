/*
 * Carries a query's outcome: the presenter that started it, an error text that stays empty on
 * success, and the items found.
 */
using System.Collections.Generic;

public class UIQueryResult : SerializableObject {
    public UIPresenter Initiator;
    public string Error = string.Empty;
    public readonly List<object> Items = new List<object>();

    public void Add(object item) {
        Items.Add(item);
    }
}
