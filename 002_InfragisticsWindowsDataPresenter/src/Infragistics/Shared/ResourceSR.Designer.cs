namespace Infragistics.Shared
{
  
	using System;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using System.ComponentModel;
	using System.Collections.Generic;
	
    [
    EditorBrowsable(EditorBrowsableState.Never)
    ]
	internal sealed class SR
	{
        #region Member Variables

        [
        ThreadStatic()
        ]
        private static Dictionary<DynamicResourceString.ID, DynamicResourceString> _dynamicResourceStrings = null;

		private static SR loader;
		private ResourceManager[] resources;

        #endregion Member Variables

		private SR()
		{
			// add all of the resource strings here ...
			string manager = @"Infragistics.Windows.strings";
			String [] managerNames = manager.Split( new char[] {';'} );
			int count=0;
			foreach( String str in managerNames )
			{
				if( str != null && str.Length > 0 )
					++count;
			}


			this.resources = new ResourceManager[count];


		    Assembly thisAssembly = this.GetType().Assembly;
			int j=0;
			foreach( String str in managerNames )
			{
				if( str != null && str.Length > 0 )
					this.resources[j++] = new ResourceManager(str, thisAssembly);
			}

		}

        #region GetDynamicResourceString
        
        public static DynamicResourceString GetDynamicResourceString(string name, object[] args, CultureInfo culture)
        {
            DynamicResourceString.ID id;
            DynamicResourceString	result;

            lock (typeof(SR))
            {
                id = new DynamicResourceString.ID(culture, name, args);
                result = null;

                if (_dynamicResourceStrings == null)
                    _dynamicResourceStrings = new Dictionary<DynamicResourceString.ID, DynamicResourceString>();
                else
                    _dynamicResourceStrings.TryGetValue(id, out result);

                if (result == null)
                {
                    result = new InternalDynamicResourceString(ResourceCustomizerLocator.Customizer, culture, name, args);
                    _dynamicResourceStrings.Add(id, result);
                }
            }
            return result;
        }

        #endregion //GetDynamicResourceString

        private static SR GetLoader()
		{
			if (SR.loader == null)
			{
				Type type = typeof(SR);
				lock (type)
				{
					if (SR.loader == null)
					{
						SR.loader = new SR();
					}
				}
			}
			return SR.loader;
		}
		/// <summary>
		/// Returns the specified resource string. Culture is CultureInfo.CurrentUICulture.
		/// </summary>
		public static string GetString(string name)
		{
			return GetString(null, name);
		}
		/// <summary>
		/// Returns the specified resource string, and passes the result through string.Format.
		/// Culture is CultureInfo.CurrentUICulture.
		/// </summary>
		public static string GetString(string name, params object[] args)
		{
			return GetString(null, name, args);
		}

        /// <summary>
        /// Returns the specified resource string for the specified culture.
        /// </summary>
        public static string GetString(CultureInfo culture, string name)
        {
            return GetString(culture, name, (object[])null);
        }

        /// <summary>
		/// Returns the specified resource string for the specified culture, and passes
		/// the result through string.Format.
		/// </summary>
		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			return GetStringHelper(true, culture, name, args);
		}

        private static string GetStringHelper(bool allowCustomizedStrings, CultureInfo culture, string name, params object[] args)
        {
            string result = null;

            if (allowCustomizedStrings)
                result = ResourceCustomizerLocator.Customizer.GetCustomizedString(name);

            if (result == null)
            {
                SR sys = GetLoader();
                if (sys == null)
                    return string.Empty;
                result = sys.GetString(name, culture);
                if (result == null)
                    result = string.Empty;
            }

            if (args != null && 0 < args.Length && 2 < result.Length)
            {
                try
                {
                    result = string.Format(null, result, args);
                }
                catch
                {
                }
            }
            return result;
        }
        
        private string GetString(string name, CultureInfo culture)
		{
			string s;
			foreach (ResourceManager manager in this.resources)
			{
				s = manager.GetString(name, culture);

				if (s != null)
					return s;
			}

			return null;
		}

        /// <summary>
        /// Returns a resource string since it does not support customization
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetUncustomizedString(string name)
        {
            return SR.GetUncustomizedString(null, name);
        }

		/// <summary>
        /// Returns the specified uncustomized resource string and passes
        /// the result through string.Format.
        /// The Culture is CultureInfo.CurrentUICulture.
        /// </summary>
        public static string GetUncustomizedString(string name, params object[] args)
		{
			return SR.GetUncustomizedString(null, name, args);
		}

        /// <summary>
        /// Returns a resource string since it does not support customization
        /// with the specified culture
        /// </summary>
        /// <param name="culture">CultureInfo to be used</param>
        /// <param name="name"></param>
        public static string GetUncustomizedString(CultureInfo culture, string name)
        {
            return SR.GetUncustomizedString(culture, name, (object[])null);
        }

        /// <summary>
        /// Returns an uncustomized resource string. Use this if the string doesnt support
        /// customization. 
        /// </summary>
        /// <param name="culture">CultureInfo to be used</param>
        /// <param name="name">the resource name</param>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public static string GetUncustomizedString(CultureInfo culture, string name, params object[] args)
		{
			return GetStringHelper(false, culture, name, args);
		}

		/// <summary>
		/// Returns the specified non-string resource. Culture is CultureInfo.CurrentUICulture.
		/// </summary>
		public static object GetObject(string name)
		{
			return GetObject(null, name);
		}

		/// <summary>
		/// Returns the specified non-string resource for the specified culture.
		/// </summary>
		public static object GetObject(CultureInfo culture, string name)
		{
			SR sys = GetLoader();
			if (sys == null)
				return null;
			return sys.GetObject(name, culture);
		}

		private object GetObject(string name, CultureInfo culture)
		{
			object o;
			foreach (ResourceManager manager in this.resources)
			{
				o = manager.GetObject(name, culture);

				if (o != null)
					return o;
			}
			return null;
		}

	}



    /// <summary>

    /// Localized category attribute.

    /// </summary>

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    internal sealed class LocalizedCategoryAttribute : CategoryAttribute
    {

        /// <summary>

        /// Construct a LocalizedCategoryAttribute.

        /// </summary>
        /// <param name="category">the category.</param>
        public LocalizedCategoryAttribute(String category) : base(category)
        {
        }

        /// <summary>

        /// Get the String that represents the Category, which however may need to be

        /// localized.

        /// </summary>
        /// <param name="value">already localized string?</param>
        /// <returns>the localized string for value.</returns>
        protected override String GetLocalizedString(String value) 
        {
            return SR.GetUncustomizedString(null, value);
        }
    }

    /// <summary>

    /// Localized description attribute.

    /// </summary>

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {

        /// <summary>

        /// Construct a LocalizedDescriptionAttribute.

        /// </summary>
        /// <param name="description">the description.</param>
        public LocalizedDescriptionAttribute(String description) : base(description)
        {
        }

        /// <summary>

        /// Gets the localized description.

        /// </summary>
        public override String Description
        {
            get
            {
                if (!loaded)
                {
                    loaded = true;
                    base.DescriptionValue = SR.GetUncustomizedString(null, base.Description);
                }

                return base.Description;
            }
        }
        bool loaded;
    }



    /// <summary>
    /// This class overrides the actual resource retrieval so that we go thru our SR class
    /// instead of going thru the resource manager directly (just in case the string has
    /// been customized)
    /// </summary>
    internal sealed class InternalDynamicResourceString : DynamicResourceString
    {
        #region Constructor

        internal InternalDynamicResourceString(ResourceCustomizer customizer, CultureInfo cultureInfo, string resourceName, object[] args)
            : base(customizer, cultureInfo, resourceName, args)
        {
        }

        #endregion //Constructor

        #region Overrides

        protected override string GetStringFromResource(string resourceName, CultureInfo culture)
        {
            return SR.GetString(culture, resourceName);
        }

        #endregion //Overrides	
    }
}
