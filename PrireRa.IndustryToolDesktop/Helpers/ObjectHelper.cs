/*
 * Copies an object by reflection. A value type is returned as it is, boxed and unboxed. A
 * reference type gets a new instance from its parameterless constructor, and its public fields and
 * its public settable, non-indexed properties are filled from the source. Each member value is
 * cloned through ICloneable when it implements that interface, and otherwise copied by calling
 * DeepCopy again on the runtime type of the value.
 */
using System;
using System.Reflection;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class ObjectHelper
    {
        public static T DeepCopy<T>(this T obj)
        {
            // A null source gives default(T), and the recursive calls for null member values end
            // here too.
            if (obj == null)
                return default(T);
            object retval;
            Type type = obj.GetType();
            if (type.IsValueType)
            {
                retval = obj;
            }
            else
            {
                retval = Activator.CreateInstance(type);
                MemberInfo[] members = obj.GetType().GetMembers();
                foreach (var info in members)
                {
                    if (info.MemberType == MemberTypes.Field)
                    {
                        FieldInfo field = (FieldInfo)info;
                        object fieldValue = field.GetValue(obj);
                        // Strings and arrays implement ICloneable, so they take this branch; an
                        // array's Clone is a shallow copy of its elements.
                        if (fieldValue is ICloneable)
                            field.SetValue(retval, (fieldValue as ICloneable).Clone());
                        else
                            field.SetValue(retval, DeepCopy(fieldValue));
                    }
                    else if (info.MemberType == MemberTypes.Property)
                    {
                        PropertyInfo myProperty = (PropertyInfo)info;
                        // Properties without a public setter, or indexers with parameters, are
                        // skipped because they cannot be written with a null index array.
                        if (myProperty.GetSetMethod(false) == null || myProperty.GetIndexParameters().Length > 0)
                            continue;
                        object propertyValue = myProperty.GetValue(obj, null);
                        if (propertyValue is ICloneable)
                            myProperty.SetValue(retval, (propertyValue as ICloneable).Clone(), null);
                        else
                            myProperty.SetValue(retval, DeepCopy(propertyValue), null);
                    }
                }
            }
            return (T)retval;
        }
    }
}
