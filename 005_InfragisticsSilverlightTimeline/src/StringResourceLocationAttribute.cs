using System;

namespace Infragistics.Silverlight.DataVisualization
{
    /// <summary>
    /// Names, on the assembly, the base name of the resources that hold its strings (read by SR).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class StringResourceLocationAttribute : Attribute
    {
        private readonly string _location;

        /// <summary>
        /// Creates the attribute for the given resource base name.
        /// </summary>
        public StringResourceLocationAttribute(string location)
        {
            _location = location;
        }

        /// <summary>
        /// Gets the resource base name, as a ResourceManager takes it.
        /// </summary>
        public string Location
        {
            get { return _location; }
        }
    }
}
