// The data presenter's files import these namespaces of the base library but use none of their
// types; each holds only this empty type, so that the namespace exists.
namespace Infragistics.Windows.Input { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Data { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Editors.Events { internal static class NamespaceMarker { } }
namespace Infragistics.Collections { internal static class NamespaceMarker { } }
