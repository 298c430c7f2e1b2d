/*
 * Base keeper entry whose Clone copies only the Id into a fresh instance.
 */
using System;
using UnityEngine;

public class KeeperItem : SerializableObject, ICloneable
{
    public virtual object Clone()
    {
        return new KeeperItem()
        {
            Id = this.Id
        };
    }
}
