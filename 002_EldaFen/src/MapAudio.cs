/*
 * Registers this audio manager as MapGlobal.audio after base setup.
 */
using UnityEngine;

public class MapAudio : AudioManager
{
    public override void Awake()
    {
        base.Awake();
        MapGlobal.audio = this;
    }
}
