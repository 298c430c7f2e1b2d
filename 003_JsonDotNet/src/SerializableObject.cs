using System;
using UnityEngine;

/// <summary>
/// Base of every config row and query result: the Id is the "Id" key of a row.
/// </summary>
[Serializable]
public class SerializableObject
{
	[SerializeField]
	public string Id;
}
