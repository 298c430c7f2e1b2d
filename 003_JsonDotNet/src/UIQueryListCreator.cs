/*
 * Keeps a list of UI elements matched to the items of a UIQueryResult. Each result is filtered by
 * the virtual NeedProcessThisResource and NeedProcessThisObject hooks, then passed through
 * PostprocessFoundItems. Each setter already in _current is either updated with the item that has
 * the same Id or destroyed. A new ElementPrefab instance is then created for every item that is
 * left. _current is built on first use from the setters under ElementsParent, and any change sets
 * a flag that makes LateUpdate call PostProcessCreatedItems once for that frame.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIQueryListCreator : MonoBehaviour, IQueryResultProcessor {
    public GameObject ElementPrefab;
    public Transform ElementsParent;

    /// <summary>
    /// The setters currently on screen; null until first needed, then filled from ElementsParent by
    /// GetChildSetters.
    /// </summary>
    protected List<IQueryObjectSetter>  _current;
    /// <summary>
    /// Set whenever a setter is refreshed, destroyed or added, and cleared in LateUpdate, so
    /// PostProcessCreatedItems runs at most once per frame however many results arrive.
    /// </summary>
    bool _itemsChanged = false;

    void LateUpdate() {
        if (_itemsChanged) {
            _itemsChanged = false;
            PostProcessCreatedItems(_current);
        }
    }

    /// <summary> Проверить, нужно ли обрабатывать результат. </summary>
    /// <param name="result"> Результат запроса. </param>
    /// <returns> Да\Нет. </returns>
    public virtual bool NeedProcessThisResource(UIQueryResult result) {
        return true;
    }

    /// <summary> Проверить, нужно ли отображать найденный результат. </summary>
    /// <param name="o"> Объект-результат. </param>
    /// <returns> Да\Нет. </returns>
    public virtual bool NeedProcessThisObject(object o) {
        return true;
    }

    /// <summary> постобработка найденных объектов. </summary>
    /// <param name="o"> Объект-результат. </param>
    public virtual void PostprocessFoundItems(List<object> o) {
        
    }

    /// <summary>
    /// Returns null for a result that has an Error or that the resource filter rejects, and the
    /// callers then do nothing. Otherwise it returns a new list of the accepted items, so later
    /// removals leave result.Items unchanged.
    /// </summary>
    List<object> ProcessResult(UIQueryResult result) {
        if (!string.IsNullOrEmpty(result.Error)) {
            return null;
        }
        if (!NeedProcessThisResource(result)) {
            return null;
        }
        return new List<object>(result.Items.FindAll(this.NeedProcessThisObject));
    }

    public virtual void ProcessQueryResult(UIQueryResult result) {
        List<object> items = ProcessResult(result);
        ProcessResultItems(items);
    }

    /// <summary>
    /// isAlwaysShow is passed on to every ModificationEffectSetter that gets refreshed.
    /// </summary>
    public void ProcessQueryResult(UIQueryResult result, bool isAlwaysShow) {
        List<object> items = ProcessResult(result);
        ProcessResultItems(items, isAlwaysShow);
    }

    /// <summary>
    /// The count is taken after filtering but before PostprocessFoundItems runs and before items
    /// already on screen are removed; it is 0 for a rejected result.
    /// </summary>
    public int ProcessQueryResultSendItemsCount(UIQueryResult result, bool isAlwaysShow) {
        List<object> items = ProcessResult(result);
        int count = 0;
        if (items != null)
            count = items.Count;
        ProcessResultItems(items, isAlwaysShow);
        return count;
    }

    /// <summary>
    /// Builds the cached setter list first if needed; only setters that implement
    /// IDeactivatableObjectSetter are switched.
    /// </summary>
    public virtual void SetListActive(bool active) {
        _current = _current ?? GetChildSetters();
        foreach (IQueryObjectSetter child in _current) {
            IDeactivatableObjectSetter setter = child as IDeactivatableObjectSetter;
            if (setter != null) {
                setter.SetActive(active);
            }
        }
    }

    /// <summary>
    /// The order of steps matters. PostprocessFoundItems runs before matching, then existing
    /// setters are refreshed or destroyed, matched items are dropped, and only the items that
    /// remain are instantiated.
    /// </summary>
    void ProcessResultItems(List<object> items, bool isAlwaysShow = false) {
        if (items == null) {
            return;
        }
        List<object> toRemove = new List<object>();
        List<IQueryObjectSetter> toRemoveSetterItems = new List<IQueryObjectSetter>();
        PostprocessFoundItems(items);
        // если есть на экране - обновляем и убираем из обработки
        _current = _current ?? GetChildSetters();

        RefreshAliveItems(items, toRemove, toRemoveSetterItems, isAlwaysShow);
        RemoveRepeatingItems(items, toRemove, toRemoveSetterItems);

        // то, что не нашли на экране - добавляем
        AddGameObjects(items);
    }

    /// <summary>
    /// Removals are collected first and applied here because _current cannot change while
    /// RefreshAliveItems is enumerating it.
    /// </summary>
    void RemoveRepeatingItems(List<object> items, List<object> toRemove, List<IQueryObjectSetter> toRemoveSetterItems) {
        foreach (object item in toRemove) {
            if (items.Contains(item)) {
                items.Remove(item);
            }
        }

        foreach (IQueryObjectSetter item in toRemoveSetterItems) {
            _current.Remove(item);
        }
    }

    /// <summary>
    /// For each setter, the first item whose Id equals that of the setter's current object counts
    /// as its match. Unmatched setters destroy themselves and are queued for removal from _current.
    /// </summary>
    void RefreshAliveItems(List<object> items, List<object> toRemove, List<IQueryObjectSetter> toRemoveSetterItems, bool isAlwaysShow) {
        foreach (IQueryObjectSetter child in _current) {
            IQueryObjectSetter setter = child;
            object found = items.Find(
                o => { return SameId(o, setter.GetResultObject()); }
                );
            if (found != null) {
                toRemove.Add(found);
                if (setter is ModificationEffectSetter) {
                    ModificationEffectSetter effectSetter = setter as ModificationEffectSetter;
                    effectSetter.IsAlwaysShow = isAlwaysShow;
                }
                setter.UpdateData(found);
                _itemsChanged = true;
            } else {
                setter.SelfDestroy();
                toRemoveSetterItems.Add(setter);
                _itemsChanged = true;
            }
        }
    }

    /// <summary>
    /// Each instance is parented without keeping its world position, and its z is set to 0. Every
    /// IQueryObjectSetter on its root gets the item and joins _current.
    /// </summary>
    void AddGameObjects(List<object> items) {
        foreach (object item in items) {
            GameObject go = Instantiate(ElementPrefab);
            go.transform.SetParent(ElementsParent, false);
            ZeroZPosition(go.transform);

            foreach (IQueryObjectSetter setter in go.GetComponents<IQueryObjectSetter>()) {
                setter.UpdateData(item);
                _current.Add(setter);
                _itemsChanged = true;
            }
        }
    }

    void ZeroZPosition(Transform trans){
        Vector3 localPos = trans.localPosition;
        localPos = new Vector3(localPos.x, localPos.y, 0f);
        trans.localPosition = localPos;
    }

    protected virtual void PostProcessCreatedItems(List<IQueryObjectSetter> current) {

    }

    /// <summary>
    /// Recurses into children but stops below any child that has its own UIQueryListCreator, so a
    /// nested list keeps its deeper setters. Setters on that child itself are still collected.
    /// </summary>
    protected void GetSettersInChildrens(List<IQueryObjectSetter> current, Transform root) {
        foreach (Transform child in root) {
            current.AddRange(child.GetComponents<IQueryObjectSetter>());

            if (child.GetComponent<UIQueryListCreator>() == null) { // проверяем, есть ли родительский лист в блоках
                GetSettersInChildrens(current, child);
            }
        }
    }

    /// <summary>
    /// Two objects match only when both are KeeperItems with equal Id; null objects or other types
    /// never match.
    /// </summary>
    protected virtual bool SameId(object a, object b) {
        if (a == null || b == null) {
            return false;
        }
        KeeperItem k1 = a as KeeperItem;
        KeeperItem k2 = b as KeeperItem;

        return k1 != null && k2 != null && k1.Id == k2.Id;
    }

    /// <summary>
    /// Clears and reuses the existing list instead of allocating a new one, so references to
    /// _current stay valid.
    /// </summary>
    protected virtual List<IQueryObjectSetter> GetChildSetters() {
        if (_current == null) {
            _current = new List<IQueryObjectSetter>(16);
        } else {
            _current.Clear();
        }
        GetSettersInChildrens(_current, ElementsParent);
        return _current;
    }

    /// <summary>
    /// Returns the cache without building it, so the value can be null.
    /// </summary>
    protected List<IQueryObjectSetter> CacheChildSetters {
        get {
            return this._current;
        }
    }
}
