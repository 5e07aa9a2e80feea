/*
 * Returns the Description attribute text of an enum value, or the value's name when that field has
 * no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Pages.Banner.StoLoto.Helpers
{
    public static class EnumHelper
    {
        public static string GetTypeDescription(Enum type)
        {
            Type t = type.GetType();
            FieldInfo fi = t.GetField(type.ToString());
            var attrs = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attrs.Length > 0)
            {
                return attrs[0].Description;
            }
            return type.ToString();
        }
    }
}
