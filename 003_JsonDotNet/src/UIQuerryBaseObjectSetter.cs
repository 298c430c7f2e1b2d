using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Common base class for Query Object Setters, that
/// gets List of the objects from DataKeeper (like ResourceKeeper) and then based on that result
/// organizing output clone of objects        
/// </summary>
public class UIQuerryBaseObjectSetter : MonoBehaviour, IQueryObjectSetter
{
	[SerializeField] protected GameObject firstTimeAnim;

	protected object _currentObject;
	protected Modification _currModification;
	protected EffectResults _currEffectResults;
	protected List<Effect> _currOnceEffects;

	/// <summary>
	/// Updates the data in game objects.
	/// </summary>
	/// <param name="item">Item.</param>
	public virtual void UpdateData(object item)
	{				
	}

	/// <summary>
	/// Gets the result object.
	/// </summary>
	/// <returns>The result object.</returns>
	public virtual object GetResultObject()
	{
		return _currentObject;
	}

	public void SelfDestroy()
	{
		Destroy(gameObject);
	}

	public GameObject GetGameObject()
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// returns null instead of throwing.
		if (this == null)
		{
			return null;
		}

		return gameObject;
	}

	/// <summary>
	/// Shows firstTimeAnim only when the modification's PlayerPrefs flag is unset (0) and the
	/// inventory has no matching item. Hiding always applies.
	/// </summary>
	public virtual void FirstTimeShow(bool isShow)
	{

		bool isOldIceId = true;
		if (firstTimeAnim != null)
		{
			//Proverka pervogo raza
			if (isShow && _currModification != null)
			{
				// The key is the modification Id; it is set to 1 once the animation has been
				// shown.
				int i = PlayerPrefs.GetInt(_currModification.Id);
				if (i == 0)
				{
					// An Id without a leading '!' is checked and added in its "!"-prefixed form.
					// An Id that already has one is looked up without it, and both forms are
					// added.
					var newIdString = _currModification.Id;
					if (_currModification.Id[0] != '!')
					{
						newIdString = newIdString.AddExclamationMark();
						isOldIceId = false;
					}

					InventoryItem itemById;
					if (isOldIceId)
					{
						itemById = CharpSingleton<InventoryKeeper>.Instance.GetById(newIdString.RemoveExclamationMark());
					}
					else
					{
						itemById = CharpSingleton<InventoryKeeper>.Instance.GetById(newIdString);
					}

					if (itemById == null)
					{
						NewItemShow();
						firstTimeAnim.SetActive(isShow);
						PlayerPrefs.SetInt(_currModification.Id, 1);
						CharpSingleton<InventoryKeeper>.Instance.Add(newIdString);

						var testItem = CharpSingleton<InventoryKeeper>.Instance.GetById(newIdString);

						if (isOldIceId)
						{
							CharpSingleton<InventoryKeeper>.Instance.Add(newIdString.RemoveExclamationMark());
							var testOldItem = CharpSingleton<InventoryKeeper>.Instance.GetById(newIdString);
						}
					}
				}
			}

			if (!isShow)
			{
				firstTimeAnim.SetActive(isShow);
			}
		}
	}

	protected virtual void NewItemShow()
	{

	}

	public virtual void Selected(bool isShow)
	{

	}

	public virtual void BuySuccess()
	{

	}
}
