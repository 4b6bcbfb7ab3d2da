using System;

namespace Elmetro.Di.FileUpload.Api.ElementModel
{
    /// <summary>
    /// The string an enum member stands for on the wire (a verb, a media type or a code).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumStringValueAttribute : Attribute
    {
        public String Value { get; private set; }

        public EnumStringValueAttribute(String value)
        {
            Value = value;
        }

        /// <summary>
        /// The string attached to the member, or an empty string when it has none.
        /// </summary>
        public static String GetStringValue(System.Enum member)
        {
            String retval = String.Empty;

            var field = member.GetType().GetField(member.ToString());
            var attr = (field == null) ? null : GetCustomAttribute(field, typeof(EnumStringValueAttribute)) as EnumStringValueAttribute;
            if (attr != null)
            {
                retval = attr.Value;
            }

            return retval;
        }
    }
}
