// Stand-in for the Welririx platform (not the real product): namespaces the module imports without using a type from them.
namespace Welririx.Core.Security { internal static class NamespaceMarker { } }
namespace Welririx.Core.Configuration { internal static class NamespaceMarker { } }
namespace Welririx.Core.SystemConfig { internal static class NamespaceMarker { } }
namespace Welririx.Core.Utilities { internal static class NamespaceMarker { } }
namespace Welririx.Core.Report { internal static class NamespaceMarker { } }
namespace Welririx.Core.Submission { internal static class NamespaceMarker { } }
namespace Welririx.Core.Search.SearchBuilding { internal static class NamespaceMarker { } }
namespace Welririx.Core.Data.Grouping { internal static class NamespaceMarker { } }
namespace Welririx.Utility { internal static class NamespaceMarker { } }
namespace Welririx.Security.Authorization { internal static class NamespaceMarker { } }
namespace Welririx.LOB.Common { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Toolkit { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Controls.Menu { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Controls.EventArgs { internal static class NamespaceMarker { } }
