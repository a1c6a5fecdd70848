// Stand-in for Unity's engine (see README): SerializeField, marks a private field the serializer keeps.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
