/*
 * Extension that turns an enum value into the text of its Description attribute, falling back to
 * the value's name. The validators use it to build every message they show.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DRAREZA.Validadores.EnumValidadores
{
    public static class EnumDescription
    {
        /// <summary>
        /// The struct constraint admits non-enum structs, which are rejected at runtime. An
        /// undefined value such as (EnumValidacao)99 has no matching member, so the result is "99".
        /// A combined flags value gives its comma-joined name the same way.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue)
            where T : struct
        {
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return enumerationValue.ToString();
        }
    }
}
