using UnityEngine;
using System.Collections.Generic;
using System;

public enum ProcessQueryMoment
{
	/// <summary>
	/// On Start
	/// </summary>
	AtStart,

	/// <summary>
	/// On OnEnable
	/// </summary>
	OnEnable,

	/// <summary>
	/// In update
	/// </summary>
	AtUpdate,

	/// <summary>
	/// On in-game selected modification changed
	/// </summary>
	AtModificationSelected,

	/// <summary>
	/// On inventory update in model
	/// </summary>
	AtInventoryUpdated,
	AtBought
}

/// <summary>
/// Main class, that trigers UIQuery on specific moment
/// </summary>
public class UIPresenter : MonoBehaviour
{
	/// <summary>
	/// Update runs the query on one frame in four: frameCaller counts 0 to 3, then resets.
	/// </summary>
	private const int maxFrameDelay = 3;

	private int frameCaller = 0;

	public ProcessQueryMoment Moment;
	public List<ProcessQueryMoment> Moments = new List<ProcessQueryMoment>();

	public UIQuery Query;
	/// <summary>
	/// Limits ProcessQuery to one run between two Update calls, even if several events fire in that
	/// frame.
	/// </summary>
	private bool _presentedOnThisFrame;
	private IQueryResultProcessor[] _querryProcessors;

	void Awake()
	{
		_querryProcessors = GetComponents<IQueryResultProcessor>();
	}

	// Use this for initialization
	void Start()
	{
		// Only Moment is checked here, not Moments. AtInventoryUpdated and AtBought also get an
		// initial query.
		if (Moment == ProcessQueryMoment.AtStart || Moment == ProcessQueryMoment.AtInventoryUpdated || Moment == ProcessQueryMoment.AtBought)
		{
			ProcessQuery();
		}
	}

	void OnEnable()
	{
		if (Moment == ProcessQueryMoment.OnEnable || Moments.Contains(ProcessQueryMoment.OnEnable))
		{
			// Cleared first so the query on enable always runs, even if one already ran this
			// frame.
			_presentedOnThisFrame = false;
			ProcessQuery();
		}

		//если параметры изменились в инвентаре
		CharpSingleton<InventoryBridge>.Instance.OnAddItem.AddListener(OnInventoryUpdated);
		CharpSingleton<InventoryBridge>.Instance.OnBoughtItem.AddListener(OnItemBought);

		SelectedModificationHolder.ModificationChanged += HolderOnModificationChanged;
	}

	/// <summary>
	/// Must remove exactly what OnEnable adds, or handlers repeat after each re-enable.
	/// </summary>
	void OnDisable()
	{
		CharpSingleton<InventoryBridge>.Instance.OnAddItem.RemoveListener(OnInventoryUpdated);
		CharpSingleton<InventoryBridge>.Instance.OnBoughtItem.RemoveListener(OnItemBought);
		SelectedModificationHolder.ModificationChanged -= HolderOnModificationChanged;
	}

	private void HolderOnModificationChanged(Modification modification)
	{
		if (Moment == ProcessQueryMoment.AtModificationSelected || Moments.Contains(ProcessQueryMoment.AtModificationSelected))
		{
			ProcessQuery();
		}
	}

	private void OnInventoryUpdated(KeeperItem item)
	{
		if (Moment == ProcessQueryMoment.AtInventoryUpdated || Moments.Contains(ProcessQueryMoment.AtInventoryUpdated))
		{
			ProcessQuery();
		}
	}

	private void OnItemBought(KeeperItem item)
	{
		if (Moment == ProcessQueryMoment.AtBought || Moments.Contains(ProcessQueryMoment.AtBought))
		{
			ProcessQuery();
		}
	}

	void Update()
	{
		_presentedOnThisFrame = false;

		if (frameCaller < maxFrameDelay)
		{
			++frameCaller;

			return;
		}

		frameCaller = 0;

		if (Moment == ProcessQueryMoment.AtUpdate || Moments.Contains(ProcessQueryMoment.AtUpdate))
		{
			ProcessQuery();
		}
	}

	/// <summary>
	/// Processes the query.
	/// </summary>
	private void ProcessQuery()
	{
		if (_presentedOnThisFrame)
		{
			return;
		}

		_presentedOnThisFrame = true;

		CharpSingleton<Model>.Instance.ProcUiQuery(Query, this, ProcessQueryResult);
	}

	/// <summary>
	/// Execute query and set result of that query to some Game Object in this view.
	/// </summary>
	protected virtual void ProcessQueryResult(UIQueryResult result)
	{
		result.Initiator = this;

		for (int i = 0; i < _querryProcessors.Length; i++)
		{
			try
			{
				_querryProcessors[i].ProcessQueryResult(result);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
			}
		}
	}
}
