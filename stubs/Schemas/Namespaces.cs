// Stand-in of the platform's sibling schemas (not STOR's code): the namespaces of theirs that STOR's files import
// but that hold none of the classes here, each made to exist.
namespace EHR.DD { internal static class NamespaceMarker { } }
namespace EHR.Persons { internal static class NamespaceMarker { } }
namespace PHARM.Entities.ECItems { internal static class NamespaceMarker { } }
namespace PHARM.Entities.Processes { internal static class NamespaceMarker { } }
namespace VCLib.Entities.Statement.SQL { internal static class NamespaceMarker { } }
