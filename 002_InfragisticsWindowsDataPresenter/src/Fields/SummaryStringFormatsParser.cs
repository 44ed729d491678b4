using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Reads a field's summary string formats, a comma separated list of calculator=format
	/// pairs such as "Count=F0, Average=C".
	/// </summary>
	internal static class SummaryStringFormatsParser
	{
		internal static bool IsValid(string formats)
		{
			return null != Parse(formats);
		}

		/// <summary>
		/// Returns the formats keyed by calculator name, or null when the text is malformed.
		/// </summary>
		internal static Dictionary<string, string> Parse(string formats)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (string pair in formats.Split(','))
			{
				int index = pair.IndexOf('=');

				if (index < 0)
					return null;

				string name = pair.Substring(0, index).Trim();

				if (0 == name.Length || result.ContainsKey(name))
					return null;

				result.Add(name, pair.Substring(index + 1).Trim());
			}

			return result;
		}
	}
}
