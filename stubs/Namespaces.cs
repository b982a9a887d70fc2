// Stand-in: namespaces of the suite that src/ imports (using directives) but from which it uses no type.
// A namespace exists in an assembly only through a type, hence one empty marker class in each.
namespace Welririx.Core.AccessControl { internal static class NamespaceMarker { } }
namespace Welririx.Core.Base { internal static class NamespaceMarker { } }
namespace Welririx.Core.Implementation { internal static class NamespaceMarker { } }
namespace Welririx.Core.Localization { internal static class NamespaceMarker { } }
namespace Welririx.Core.Permission { internal static class NamespaceMarker { } }
namespace Welririx.Core.Preferences { internal static class NamespaceMarker { } }
namespace Welririx.Core.Reporting { internal static class NamespaceMarker { } }
namespace Welririx.Core.Web { internal static class NamespaceMarker { } }
namespace Welririx.Javelin.DAL { internal static class NamespaceMarker { } }
namespace Welririx.Security.Application { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Helpers { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.HtmlObjects { internal static class NamespaceMarker { } }
namespace Welririx.Common.Module.ClientBus { internal static class NamespaceMarker { } }
namespace Welririx.Web.Search { internal static class NamespaceMarker { } }
namespace Welririx.Communication { internal static class NamespaceMarker { } }
namespace Welririx.Inspection { internal static class NamespaceMarker { } }
namespace Welririx.LongTransaction { internal static class NamespaceMarker { } }
namespace Welririx.Permit { internal static class NamespaceMarker { } }
namespace Welririx.Presentation { internal static class NamespaceMarker { } }
namespace Welririx.Process { internal static class NamespaceMarker { } }
namespace Welririx.Property.PropertyUtilities { internal static class NamespaceMarker { } }
namespace Welririx.PublicSafety { internal static class NamespaceMarker { } }
namespace Welririx.Requests { internal static class NamespaceMarker { } }
namespace Welririx.Sla { internal static class NamespaceMarker { } }
namespace Welririx.User { internal static class NamespaceMarker { } }
