using System.Runtime.CompilerServices;
using System.Windows;

// The default styles of this assembly's controls are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The data presenter and dock manager parts use SR and the other internal pieces built here.
[assembly: InternalsVisibleTo("DataPresenter")]
[assembly: InternalsVisibleTo("DockManager")]
