/*
 * An empty attribute type that carries no data and can be placed on any target.
 */
using System;
using UnityEngine;

namespace quaritor.Neptune
{
    public class NeptuneIdAttribute : Attribute
    {
        public NeptuneIdAttribute()
        {
        }
    }
}
