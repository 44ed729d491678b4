using System;
using System.Collections.Generic;
namespace Infragistics.Shared
{
	/// <summary>
	/// Holds replacement texts for resource strings by resource name. SR asks it first, and falls
	/// back to the resource table for a name it does not hold.
	/// </summary>
	public class ResourceCustomizer
	{
		private Dictionary<string, string> _customizedStrings = new Dictionary<string, string>();
		/// <summary>
		/// Raised after a customized string is set or cleared.
		/// </summary>
		public event EventHandler ResourceCustomized;
		/// <summary>
		/// Returns the customized text for the resource name, or null when it has none.
		/// </summary>
		public string GetCustomizedString(string name)
		{
			string result;
			lock (this._customizedStrings)
			{
				this._customizedStrings.TryGetValue(name, out result);
			}
			return result;
		}
		/// <summary>
		/// Sets the text used in place of the named resource string; null clears it, so the
		/// resource table's text is used again.
		/// </summary>
		public void SetCustomizedString(string name, string customizedText)
		{
			lock (this._customizedStrings)
			{
				if (customizedText == null)
					this._customizedStrings.Remove(name);
				else
					this._customizedStrings[name] = customizedText;
			}
			EventHandler handler = this.ResourceCustomized;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
