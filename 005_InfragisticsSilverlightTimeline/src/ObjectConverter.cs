using System;
using System.ComponentModel;
using System.Globalization;

namespace Infragistics.Silverlight
{
    /// <summary>
    /// Lets a property of type object be set from markup: the text is taken as the value itself.
    /// </summary>
    public class ObjectConverter : TypeConverter
    {
        /// <summary>
        /// Text converts; other types as the base converter allows.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns text unchanged, as the object to set.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return value;
            return base.ConvertFrom(context, culture, value);
        }
    }
}
