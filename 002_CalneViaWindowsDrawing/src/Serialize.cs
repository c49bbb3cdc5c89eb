using System;
using System.Reflection;

namespace CalneVia.Windows.Drawing
{
    class Serialize
    {
        public Serialize() { }
        /// <summary>
        /// Copies property values from srcObj to destObj by reflection. Only public instance
        /// properties that are readable on the source and writable on the target are copied. Values
        /// are assigned as-is, so reference-type properties end up shared. Returns false if any get
        /// or set throws; properties copied before the failure keep their new values.
        /// </summary>
        public static bool CopyPropertyValue(object srcObj, object destObj, bool isTypeEqual)
        {
            //反射
            try
            {
                Type t1 = srcObj.GetType();
                Type t2 = destObj.GetType();
                PropertyInfo[] p1;
                PropertyInfo[] p2;
                int i, j;


                if (isTypeEqual)//类型是否相同
                {
                    // With isTypeEqual set and different runtime types, nothing is copied and true
                    // is still returned.
                    if (t1.Equals(t2))
                    {
                        p1 = t1.GetProperties();

                        for (i = 0; i < p1.Length; i++)//遍历对象属性
                        {
                            if (p1[i].CanRead && p1[i].CanWrite)
                            {
                                p1[i].SetValue(destObj, p1[i].GetValue(srcObj, null), null);

                            }
                        }
                    }
                }
                else
                {
                    p1 = t1.GetProperties();
                    p2 = t2.GetProperties();

                    for (i = 0; i < p1.Length; i++)
                    {
                        string psName = p1[i].Name;
                        for (j = 0; j < p2.Length; j++)
                        {


                            // Name and full type name must both match; a base or derived property
                            // type does not count as a match.
                            if ((p2[j].Name == psName) && p2[j].CanWrite && p1[i].CanRead
                                &&(p1[i].PropertyType.FullName==p2[j].PropertyType.FullName))
                            {
                                p2[j].SetValue(destObj, p1[i].GetValue(srcObj, null), null);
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
