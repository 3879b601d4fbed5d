using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save both public fields and show them in the Inspector.
/// </summary>
[Serializable]
public class IntVector3
{
    public int i;
    public Vector3 v3;
}
