/*
 * Registers this dialog manager as MapGlobal.dialogs after base setup.
 */
using System;
using UnityEngine;

[Serializable]
public class MapDialogs : DialogManager
{
    protected override void Awake()
    {
        base.Awake();
        MapGlobal.dialogs = this;
    }
}
