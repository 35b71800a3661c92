/*
 * Component holding a serialized list of POI records.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class POIObjs : MonoBehaviour
{
    public List<POI> pOIObjs;
}
