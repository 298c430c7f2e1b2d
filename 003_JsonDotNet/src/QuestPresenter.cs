using System;
using UnityEngine;

/// <summary>
/// Makes execution of queries on some Game Objects, data of that game objects being selected with UIQuery 
/// </summary>
public class QuestPresenter : UIPresenter
{
	/// <summary>
	/// Processors, that can deal with available settings in UIQuery and then modify results
	/// </summary>
	private IQueryResultProcessor[] processors;

	/// <summary>
	/// Unity calls this Awake instead of the private one in UIPresenter, so this class keeps its
	/// own processor array.
	/// </summary>
	void Awake()
	{
		processors = GetComponents<IQueryResultProcessor>();
	}

	/// <summary>
	/// Execute query and set result of that query to some Game Object
	/// We can apply some modification in executing query with QueryResultProcessors, that we have placed on some listByModification game object
	/// </summary>
	protected override void ProcessQueryResult(UIQueryResult result)
	{
		result.Initiator = this;

		foreach (IQueryResultProcessor item in processors)
		{
			// Each processor is guarded separately, so one that throws does not stop the rest.
			// Only the message is logged.
			try
			{
				item.ProcessQueryResult(result);
			}
			catch(Exception ex)
			{
				Debug.LogError(ex.Message);
			}
		}
	}
}
