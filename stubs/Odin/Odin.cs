// Stand-in for the Odin Inspector/Serializer package (Sirenix), written for this project's scripts.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    // Odin serializes more field types in the editor; at run time it is a plain MonoBehaviour.
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    // PlayerControlleur imports this namespace without using it; this marker keeps the namespace present.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
