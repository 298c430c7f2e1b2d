using System;
using UnityEngine;

/// <summary>
/// Query from which result there will be object(s), that then will be changed
/// </summary>
[Serializable]
public class UIQuery
{
	/// <summary>
	/// Name of keeper, in which we will search
	/// </summary>
	public string KeeperName = "ResourcesKeeper";

	/// <summary>
	/// On which parameter must search go
	/// </summary>
	public string Attribute = "Id";

	/// <summary>
	/// Rule by which method will select some object to process
	/// </summary>
	public RuleConditionMode ConditionMode = RuleConditionMode.NotEqual;

	/// <summary>
	/// Condition value, by what items we are searching 
	/// </summary>
	public string Value = String.Empty;

	/// <summary>
	/// Serves as a hash function for a <see cref="UIQuery"/> object.
	/// </summary>
	/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
	/// <filterpriority>2</filterpriority>
	public override int GetHashCode()
	{
		// Hashes with seed 13 and factor 7. KeeperName is left out, which keeps equal queries
		// hashing equally. Any field added here must also be compared in Equals. A null Value or
		// Attribute throws.
		int hash = 13;
		hash = (hash * 7) + Value.GetHashCode();
		hash = (hash * 7) + Attribute.GetHashCode();
		hash = (hash * 7) + ConditionMode.GetHashCode();
		hash = (hash * 7) + Value.GetHashCode();
		return hash;
	}

	/// <summary>
	/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="UIQuery"/>.
	/// </summary>
	/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
	/// <param name="obj">The object to compare with the current object. </param>
	/// <filterpriority>2</filterpriority>
	public override bool Equals(object obj)
	{
		// A non-UIQuery argument becomes null and compares unequal.
		return Equals(obj as UIQuery);
	}

	/// <summary>
	/// Determines whether the specified <see cref="UIQuery"/> is equal to the current <see cref="UIQuery"/>.
	/// </summary>
	/// <param name="obj">The <see cref="UIQuery"/> to compare with the current <see cref="UIQuery"/>.</param>
	/// <returns><c>true</c> if the specified <see cref="UIQuery"/> is equal to the current
	/// <see cref="UIQuery"/>; otherwise, <c>false</c>.</returns>
	public bool Equals(UIQuery obj)
	{
		return (obj != null
			&& obj.KeeperName == KeeperName
			&& obj.Attribute == Attribute
			&& obj.ConditionMode == ConditionMode
			&& obj.Value == Value);
	}
}
