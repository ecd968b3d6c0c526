/*
 * Empty serializable class held in QualityManager's ios list.
 */
using System;
using UnityEngine;

[Serializable]
public class QualityIOS
{
}
