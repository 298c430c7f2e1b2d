/*
 * A query list that places element instances into fixed-capacity ModificatorsPackCtrl packs under
 * ElementsParent. ProcessQueryResult repeats the base filtering and Id matching, then sorts the
 * cached setters by descending SortOrder. Each new item goes into the first pack with room, and
 * new packs are created from packTemplate when none has room. If a pack with room then sits before
 * the last child, every cell is pulled out and packed again in order, and empty packs are
 * destroyed. No change flag is set here, so LateUpdate does not call PostProcessCreatedItems for
 * this path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIQueryPairListCreator : UIQueryListCreator {
    public ModificatorsPackCtrl packTemplate;
    [SerializeField] RectTransform _container;

    public override void ProcessQueryResult(UIQueryResult result) {
        if (!string.IsNullOrEmpty(result.Error)) {
            return;
        }
        if (!NeedProcessThisResource(result)) {
            return;
        }

        // Builds a new list, so the removals below leave result.Items unchanged.
        List<object> items = new List<object>(result.Items.FindAll(this.NeedProcessThisObject));
        List<object> toRemove = new List<object>();
        PostprocessFoundItems(items);
        List<IQueryObjectSetter> toRemoveSetterItems = new List<IQueryObjectSetter>();
        // если есть на экране - обновляем и убираем из обработки
        _current = _current ?? GetChildSetters();
        {
            foreach (IQueryObjectSetter child in _current) {
                IQueryObjectSetter setter = child;
                object found = items.Find(
                    o => { return SameId(o, setter.GetResultObject()); }
                    );
                if (found != null) {
                    toRemove.Add(found);
                    setter.UpdateData(found);
                } else {
                    setter.SelfDestroy();
                    toRemoveSetterItems.Add(setter);
                }
            }
        }
        foreach (object item in toRemove) {
            if (items.Contains(item)) {
                items.Remove(item);
            }
        }

        foreach (IQueryObjectSetter item in toRemoveSetterItems) {
            _current.Remove(item);
        }

        // Sorting only reorders _current; no transform is moved.
        SortChildrens();

        // то, что не нашли на экране - добавляем
        ModificatorsPackCtrl panel = null;
        foreach (object item in items) {
            // The pack lookup happens once; the same pack is then filled until isFull, after which
            // a new pack is created.
            if (!panel) {
                panel = FindNotFullPack();
                if (!panel) {
                    panel = CreatePack();
                }
            }

            GameObject go = Instantiate(ElementPrefab);
            ZeroZPosition(go.transform);
            if (panel.isFull) {
                panel = CreatePack();
            }
            panel.Add(go.transform);

            foreach (IQueryObjectSetter setter in go.GetComponents<IQueryObjectSetter>()) {
                setter.UpdateData(item);
                // Only newly created elements are flagged for first-time display; refreshed ones
                // are not.
                setter.FirstTimeShow(true);
                _current.Add(setter);
            }
        }

        RefillIfHaveNoFullPacks();
        ClearEmptyPacks();
    }
    void ZeroZPosition(Transform trans) {
        Vector3 localPos = trans.localPosition;
        localPos = new Vector3(localPos.x, localPos.y, 0f);
        trans.localPosition = localPos;
    }
    /// <summary>
    /// Acts only when the first pack with room is not the last child, meaning there is a gap before
    /// later packs. Every OpenHintCellButton is taken out of every pack and then added back in
    /// order, filling each pack before moving on to the next. Example with room for 4 per pack:
    /// packs holding 4, 2 and 3 cells have their 9 cells refilled as 4, 4 and 1.
    /// </summary>
    void RefillIfHaveNoFullPacks() {
        ModificatorsPackCtrl notFull = FindNotFullPack();
        if (notFull && notFull.transform.GetSiblingIndex() != notFull.transform.parent.childCount - 1) {
            ModificatorsPackCtrl[] packs = ElementsParent.GetComponentsInChildren<ModificatorsPackCtrl>();
            List<OpenHintCellButton> cells = new List<OpenHintCellButton>();
            for (int i = 0; i < packs.Length; i++) {
                var temp = packs[i].GetComponentsInChildren<OpenHintCellButton>();
                cells.AddRange(temp);
                for (int j = 0; j < temp.Length; j++) {
                    packs[i].Remove(temp[j].transform);
                }
            }

            for (int i = 0, j = 0; j < cells.Count; i++) {
                ModificatorsPackCtrl pack = packs[i];
                while (!pack.isFull && j < cells.Count) {
                    pack.Add(cells[j++].transform);
                }
            }
        }
    }
    /// <summary>
    /// Runs after the refill, so packs emptied by it are removed as well.
    /// </summary>
    void ClearEmptyPacks() {
        ModificatorsPackCtrl[] packs = ElementsParent.GetComponentsInChildren<ModificatorsPackCtrl>();
        foreach (ModificatorsPackCtrl pack in packs) {
            if (pack.isEmpty) {
                Destroy(pack.gameObject);
            }
        }
    }
    /// <summary>
    /// Packs come back in hierarchy order, so the earliest pack with room is the one returned.
    /// </summary>
    ModificatorsPackCtrl FindNotFullPack() {
        ModificatorsPackCtrl[] packs = ElementsParent.GetComponentsInChildren<ModificatorsPackCtrl>();
        for (int i = 0; i < packs.Length; i++) {
            if (!packs[i].isFull) {
                return packs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The template is deactivated before cloning, so the clone starts inactive. It is activated
    /// only after it has been parented, scaled to one and had its GridCellsStretcher given the
    /// container's width.
    /// </summary>
    ModificatorsPackCtrl CreatePack() {
        packTemplate.gameObject.SetActive(false);
        ModificatorsPackCtrl panel = Instantiate(packTemplate);
        Transform tr = panel.transform;
        tr.SetParent(ElementsParent);
        tr.SetAsLastSibling();
        tr.localScale = Vector3.one;
        panel.Layout.GetComponent<GridCellsStretcher>().viewportWidth = _container.rect.width;
        panel.gameObject.SetActive(true);
        return panel;
    }

    /// <summary>
    /// Unlike the base version, this builds a new list every time and does not touch _current.
    /// </summary>
    protected override List<IQueryObjectSetter> GetChildSetters() {
        var res = new List<IQueryObjectSetter>();
        GetSettersInChildrens(res, ElementsParent);
        return res;
    }

    void SortChildrens() {
        List<IQueryObjectSetter> childs = CacheChildSetters ?? GetChildSetters();
        childs.Sort(SetterComparer);
    }

    /// <summary>
    /// The comparison is negated to give descending SortOrder; a pair in which either object is not
    /// a Modification compares as equal.
    /// </summary>
    static int SetterComparer(IQueryObjectSetter x, IQueryObjectSetter y) {
        Modification x1 = x.GetResultObject() as Modification;
        Modification y1 = y.GetResultObject() as Modification;
        if (x1 == null || y1 == null) {
            return 0;
        }
        return -x1.SortOrder.CompareTo(y1.SortOrder);
    }

}
