/*
 * Keeps one tab selected. Start selects tab 0. SelectTab clears the previous tab's state, marks
 * the new tab, then calls OnTabSelected for subclasses.
 */
using UnityEngine;

public class TabbedWindowBase : ModificationWindowBehaviour {
    [SerializeField]
    private ModificationWindowTab[] _tabs;

    private ModificationWindowTab _activeTab;

    private void Start() {
        SelectTab(0);
    }

    public virtual void SelectTab(int id) {
        if (_activeTab) {
            _activeTab.SetSelectionState(false);
        }

        _tabs[id].SetSelectionState(true);
        _activeTab = _tabs[id];

        OnTabSelected(id);
    }

    protected virtual void OnTabSelected(int id) {

    }
    protected override string GetTextId() {
        return "tabbed_info";
    }
}
