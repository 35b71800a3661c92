using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the camera goes for each area.
/// </summary>
public class AreaTransformDictionary : Dictionary<Area, Transform>
{
}
