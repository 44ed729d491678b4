namespace Infragistics.Shared
{
	/// <summary>
	/// Gives the one customizer that SR and the dynamic resource strings of this library use.
	/// </summary>
	public static class ResourceCustomizerLocator
	{
		private static ResourceCustomizer _customizer;
		public static ResourceCustomizer Customizer
		{
			get
			{
				if (ResourceCustomizerLocator._customizer == null)
				{
					lock (typeof(ResourceCustomizerLocator))
					{
						if (ResourceCustomizerLocator._customizer == null)
							ResourceCustomizerLocator._customizer = new ResourceCustomizer();
					}
				}
				return ResourceCustomizerLocator._customizer;
			}
		}
	}
}
