/*
 * Plain holder class with one public Type field, null by default.
 */
using System;
using UnityEngine;

public class EventHandler
{
    public Type Type = null;
}
