/*
 * Builds and refreshes the scrolling quest list from a query result. Items are filtered to
 * activatable "Quests" modifications and sorted. They are then matched against existing row
 * setters, which are updated or destroyed, and quests already finished in the inventory are
 * dropped. Each remaining item gets a newly instantiated row. Every row reports taps back here so
 * other opened rows can be closed, and all rows share one QuestRightSide panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestListCreator : UIQueryPairListCreator
{
    [SerializeField]
    private QuestRightSide questRightSide;

	void Awake () 
    {
	}

    void OnDisable()
    {
    }

    /// <summary>
    /// Accepts an item only if it is a Modification of type "Quests" whose CanActivate returns
    /// true. Anything else, including null, is rejected.
    /// </summary>
    public override bool NeedProcessThisObject(object o)
    {
        Modification mod = o as Modification;

        if (mod == null ||
            mod.ModificationType != "Quests")
        {
            return false;
        }
        
        if (!mod.CanActivate())
        {
            return false;
        }

        return true;
    }

    public override void PostprocessFoundItems(List<object> o)
    {
        base.PostprocessFoundItems(o);

        // Orders by descending Priority, then by descending QuestNumber. Priority 2 comes before
        // 1, and at equal priority quest 5 comes before quest 3.
        o.Sort(delegate(object x, object y)
        {
            Modification first = x as Modification;
            Modification second = y as Modification;

            Quests firstQuest = QuestsKeeper.Instance.GetById(first.Id);
            Quests secondQuest = QuestsKeeper.Instance.GetById(second.Id);

            int comparePriotiry = secondQuest.Priority.CompareTo(firstQuest.Priority);

            if (comparePriotiry.Equals(0))
            {
                int compareQuestNumbers = secondQuest.QuestNumber.CompareTo(firstQuest.QuestNumber);
                return compareQuestNumbers;
            }

            return comparePriotiry;
        });
    }

    public override void ProcessQueryResult(UIQueryResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        if (!NeedProcessThisResource(result))
        {
            return;
        }

        List<object> remained = new List<object>(
             result.Items.FindAll(NeedProcessThisObject)
        );

        List<object> toRemove = new List<object>();

        PostprocessFoundItems(remained);

        List<IQueryObjectSetter> setterToRemove = new List<IQueryObjectSetter>();

        // The setter list is rebuilt from the child setters on every result, so the rows already
        // in the hierarchy are what gets matched below.
        _current = null;
        _current = _current ?? GetChildSetters();

        // Matched and finished items are only collected at first. RemoveRejectedItems prunes the
        // lists afterwards, so no collection changes while it is enumerated. Whatever stays in
        // remained still needs a new row.
        UpdateCurrentSetters(remained, toRemove, setterToRemove);
        FindAlreadyFinished(remained, toRemove);
        RemoveRejectedItems(remained, toRemove, setterToRemove);
        
        foreach (object obj in remained)
        {
            GameObject element = GameObject.Instantiate(ElementPrefab);

            QuestSetter questSetter = element.GetComponent<QuestSetter>();
            questSetter.OnTapQuestCheck += OnQuestTap;

            questSetter.RightSide = questRightSide;

            RectTransform rect = element.GetComponent<RectTransform>();
            rect.SetParent(ElementsParent);

            Vector3 scale = rect.localScale;
            // The scale is replaced outright with a y of -1, flipping the row vertically.
            scale = new Vector3(1f, -1f, 1f);
            rect.localScale = scale;

            IQueryObjectSetter[] setters = element.GetComponents<IQueryObjectSetter>();

            foreach (IQueryObjectSetter setter in setters)
            {
                setter.UpdateData(obj);
                setter.FirstTimeShow(true);

                _current.Add(setter);
            }
        }
    }

    void UpdateCurrentSetters(List<object> items, List<object> toRemove, List<IQueryObjectSetter> toRemoveSetterItems)
    {
        foreach (IQueryObjectSetter setter in _current)
        {
            // Matching by id reuses an existing row for the same quest. The item is then marked in
            // toRemove so no duplicate row is created.
            object item = items.Find(i => SameId(i, setter.GetResultObject()));

            if (item != null)
            {
                toRemove.Add(item);

                // Skips updating a setter that compares equal to null, as a destroyed Unity object
                // does.
                if (!setter.Equals(null))
                {
                    setter.UpdateData(item);
                }
            }
            else
            {
                // Rows whose quest is no longer in the result are destroyed. They are queued and
                // removed from _current only after the loop.
                setter.SelfDestroy();
                toRemoveSetterItems.Add(setter);
            }
        }
    }

    void FindAlreadyFinished(List<object> items, List<object> toRemove)
    {
        foreach (object o in items)
        {
            Modification mod = (Modification)o;
            // A quest counts as finished when the inventory holds a positive count of its id with
            // an exclamation mark added.
            string id = mod.Id.AddExclamationMark();

            float id_value = InventoryBridge.Instance.GetCountOf(id);

            if (id_value > 0)
            {
                toRemove.Add(o);
            }
            else if (id_value.Equals(0))
            {
                ///не выполнено - то что нам нужно
            }
        }
    }

    void RemoveRejectedItems(List<object> items, List<object> toRemove, List<IQueryObjectSetter> toRemoveSetterItems)
    {
    
        foreach (object o in toRemove)
        {
            if (items.Contains(o))
            {
                items.Remove(o);
            }
        }


        foreach (IQueryObjectSetter s in toRemoveSetterItems)
        {
            _current.Remove(s);
        }

    }

    void OnQuestTap(QuestSetter quest)
    {
        foreach (IQueryObjectSetter setter in _current)
        {
            QuestSetter unitySetter = setter as QuestSetter;

            // The tapped row is recognised by its ActivationEffectId and left alone. Every other
            // opened row is switched closed.
            if (quest.Mod.ActivationEffectId.Equals(unitySetter.Mod.ActivationEffectId))
                continue;

            if (unitySetter.IsOpened)
            {
                unitySetter.SwitchQuest();
            }
        } 
    }
}
