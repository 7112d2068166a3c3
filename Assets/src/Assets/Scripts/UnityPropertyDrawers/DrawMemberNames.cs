/*
 * Unity property attribute that stores a type's public field names, followed by its public
 * property names, in List for an inspector drawer to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.UnityPropertyDrawers
{
    public class DrawMemberNames : UnityEngine.PropertyAttribute
    {
        #region - GetStringList Delegate - SelectStringAttribute
        public delegate string[] GetStringList();
        #endregion
        
        public DrawMemberNames(Type type)
        {
            // GetFields and GetProperties with no binding flags return only public instance and
            // static members.
            var fieldInfo = type.GetFields().Select(x => x.Name).ToList();
            var propertyInfo = type.GetProperties().Select(x => x.Name).ToList();

            fieldInfo.AddRange(propertyInfo);
            
            List = fieldInfo.ToArray();
        }

        public string[] List { get; private set; }
    }
}
