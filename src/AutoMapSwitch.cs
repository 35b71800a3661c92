/*
 * An empty MonoBehaviour; Scenes adds it to the Maps root for MapSelect.
 */
using UnityEngine;

public class AutoMapSwitch : MonoBehaviour
{
}
