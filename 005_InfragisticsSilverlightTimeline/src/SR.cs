/*
 * Looks up localized strings from the resource location named by the assembly's
 * StringResourceLocation attribute. The static constructor builds the ResourceManager once, before
 * the first GetString call, and throws InvalidOperationException if the attribute is absent or of
 * another type.
 */
using System;
using System.Resources;

internal static class SR
{
    private static ResourceManager _ResourceManager;

    private static ResourceManager ResourceManager
    {
        get { return _ResourceManager; }
        set { _ResourceManager = value; }
    }

    static SR()
    {
        var attributes = typeof(SR).Assembly.GetCustomAttributes(typeof(Infragistics.Silverlight.DataVisualization.StringResourceLocationAttribute), true);
        if (attributes == null || attributes.Length == 0)
        {
            throw new InvalidOperationException("Assembly is missing the StringResourceLocation attribute.");
        }

        var attribute = attributes[0] as Infragistics.Silverlight.DataVisualization.StringResourceLocationAttribute;
        if (attribute == null)
        {
            throw new InvalidOperationException("Error retrieving the StringResourceLocation attribute.");
        }

        ResourceManager = new ResourceManager(attribute.Location, typeof(SR).Assembly);
    }

    internal static string GetString(string resourceName)
    {
        // The lookup uses the current UI culture, so the "Series" label that Legend builds follows
        // it.
        return ResourceManager.GetString(resourceName);
    }
}
