/*
 * Copies public property values from one object onto another by reflection and reports success as
 * a bool. With isTypeEqual set, it copies every readable, writable property, but only when both
 * runtime types are the same. Otherwise it pairs properties by equal name and equal full type
 * name. Any exception ends the copy and yields false, and properties already set stay set.
 */
using System;
using System.Reflection;

namespace CalneVia.Windows.Drawing
{
    class Serialize
    {
        public Serialize() { }
        public static bool CopyPropertyValue(object srcObj, object destObj, bool isTypeEqual)
        {
            //反射
            try
            {
                // A null srcObj or destObj throws here, and the method returns false.
                Type srcType = srcObj.GetType();
                Type destType = destObj.GetType();
                PropertyInfo[] srcProperties;
                PropertyInfo[] destProperties;
                int i, j;


                if (isTypeEqual)//类型是否相同
                {
                    // When the caller asks for equal types but they differ, nothing is copied and
                    // the method still returns true.
                    if (srcType.Equals(destType))
                    {
                        srcProperties = srcType.GetProperties();

                        for (i = 0; i < srcProperties.Length; i++)//遍历对象属性
                        {
                            if (srcProperties[i].CanRead && srcProperties[i].CanWrite)
                            {
                                srcProperties[i].SetValue(destObj, srcProperties[i].GetValue(srcObj, null), null);

                            }
                        }
                    }
                }
                else
                {
                    srcProperties = srcType.GetProperties();
                    destProperties = destType.GetProperties();

                    for (i = 0; i < srcProperties.Length; i++)
                    {
                        string psName = srcProperties[i].Name;
                        for (j = 0; j < destProperties.Length; j++)
                        {


                            // Each source property is checked against every destination property.
                            // A pair copies only if the names match exactly and both property
                            // types have the same full name, so an int never lands in a long.
                            if ((destProperties[j].Name == psName) && destProperties[j].CanWrite && srcProperties[i].CanRead
                                &&(srcProperties[i].PropertyType.FullName==destProperties[j].PropertyType.FullName))
                            {
                                destProperties[j].SetValue(destObj, srcProperties[i].GetValue(srcObj, null), null);
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
