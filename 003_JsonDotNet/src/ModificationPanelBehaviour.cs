/*
 * Singleton that keeps one ModificationWindowBehaviour active at a time. It finds windows among
 * this object's children and the serialized quest window by matching the GameObject name to the
 * type name, or else instantiates one from a Resources prefab under GUI/ModificatorsPanel/Windows.
 * Escape returns to the quests window, and from there quits the app, unless a popup or hint panel
 * is open.
 */
using System;
using System.Collections.Generic;
using Analytics;
using UnityEngine;

public class ModificationPanelBehaviour : UnitySingleton<ModificationPanelBehaviour>
{
	public event Action OnNewWindowShow;

    [SerializeField]
    private ModificationWindowBehaviour questWindow;
    private ModificationWindowBehaviour _currentWindow;
    private List<ModificationWindowBehaviour> _windows = new List<ModificationWindowBehaviour>(20);

    private static readonly string ModificatorWindowsPath = "GUI/ModificatorsPanel/Windows";

    public void ShowWindow(Type type)
    {
        // Showing the window that is already current does nothing and fires no event.
        if(_currentWindow == GetWindow(type))
            return;

        if (_currentWindow)
            _currentWindow.gameObject.SetActive(false);

        _currentWindow = null;

        var window = GetWindow(type);
        // When no window can be found, none is left active, yet OnNewWindowShow still fires.
        if (window != null)
        {
            _currentWindow = window;
            _currentWindow.gameObject.SetActive(true);
        }

		if (OnNewWindowShow != null)
		{
			OnNewWindowShow.Invoke();
		}
    }

    public ModificationWindowBehaviour GetCurrentWindow()
    {
        return _currentWindow;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (UnitySingleton<PopupsController>.Instance.SomePopupOpened 
				|| UnitySingleton<PopupsController>.Instance.SomeHintPanelOpened)
            {
                return;
            }

            if (_currentWindow.GetType() != typeof(QuestsWindow))
            {
                ShowWindow(typeof(QuestsWindow));
                NavigationPanel.Instance.MoveToQuestWindow();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    private ModificationWindowBehaviour GetWindow(Type type)
    {
        // Fills the list lazily in case GetWindow runs before Awake.
        if(_windows.Count == 0)
            FillWindows();

        foreach (var window in _windows)
        {
            if (window != null)
            {
                // Windows are matched by GameObject name, so a child must be named exactly like
                // its class, e.g. "JobsWindow".
                if (window.name == type.Name)
                    return window;
            }
        }

        var go = ResLoader.Load<GameObject>(GetWindowReesourceName(type));
        if (go == null)
        {
            Debug.LogError("Can't find window of " + GetWindowReesourceName(type) + " modification window");
            return null;
        }
        // The prefab is made inactive before Instantiate, so the copy starts inactive and
        // ShowWindow decides when its OnEnable runs.
        go.SetActive(false);
        var go2 = Instantiate(go);
        go2.name = type.Name;
        go2.transform.SetParent(transform, false);
        return go2.GetComponent<ModificationWindowBehaviour>();
    }

    public void ShowWindow<T>() where T : ModificationWindowBehaviour
    {
        ShowWindow(typeof (T));
    }

    private void Awake()
    {
        if(_windows.Count == 0)
            FillWindows();   
    }

    private void FillWindows()
    {
        foreach (Transform child in transform)
        {
            // Children without a ModificationWindowBehaviour add null entries, which GetWindow
            // skips.
            _windows.Add(child.GetComponent<ModificationWindowBehaviour>());
        }
        _windows.Add(questWindow);
    }

    private string GetWindowReesourceName(Type type)
    {
        return string.Format("{0}/{1}", ModificatorWindowsPath, type.Name);
    }

    public ModificationWindowBehaviour CurrentWindow
    {
        get { return _currentWindow; }
    }	
}
