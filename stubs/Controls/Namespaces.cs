// Stand-ins for namespaces of the maker's libraries (not available here) that the program imports but calls nothing from.
namespace DataCladFramework { internal static class NamespaceMarker { } }
namespace Galvilix.Util { internal static class NamespaceMarker { } }
namespace Galvilix.Utility.Win32 { internal static class NamespaceMarker { } }
