using System.Windows;
using Infragistics.Silverlight.DataVisualization;

// The default styles are in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The strings that SR loads (src/Strings.resx, embedded under this name by the project file).
[assembly: StringResourceLocation("Infragistics.Silverlight.Timeline.Strings")]
