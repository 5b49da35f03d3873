/*
 * Walks a type's BaseType chain to list its ancestors and to test inheritance through classes
 * only.
 */
using System;
using System.Collections.Generic;

namespace MyGlobal.Helpers
{
    public static class TypeExtensions
    {
        public static IList<Type> GetAllBaseTypes(this Type type)
        {
            Type currentType = type.BaseType;
            List<Type> allBaseTypes = new List<Type>();

            // Starts from the immediate base, so the type itself is excluded; object and
            // interfaces yield an empty list.
            while (currentType != null)
            {
                allBaseTypes.Add(currentType);
                currentType = currentType.BaseType;
            }

            return allBaseTypes;
        }

        public static bool InheritsType(this Type type, Type baseTypeToCheck)
        {
            if (type.GetAllBaseTypes().Contains(baseTypeToCheck))
                return true;
            else
                return false;
        }
    }
}
