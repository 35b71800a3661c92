// Stand-in for Odin Inspector (Sirenix; not served by NuGet): only the editor-side serialization types the
// scripts derive from or are marked with.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
