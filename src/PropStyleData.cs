using UnityEngine;

/// <summary>
/// The props' style asset.
/// </summary>
public class PropStyleData : ScriptableObject
{
}
