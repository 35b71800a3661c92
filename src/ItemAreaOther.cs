using System.Collections.Generic;

/// <summary>
/// A group of area buttons, each area with the map it lies on.
/// </summary>
public class ItemAreaOther
{
    public Dictionary<Area, Map> areaMapList = new Dictionary<Area, Map>();
}
