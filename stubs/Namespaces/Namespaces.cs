// Stand-in for plug-in namespaces the scripts import but take nothing from: each holds only an internal marker, so the imports resolve.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace TMPro { internal static class NamespaceMarker { } }
namespace CielaSpike { internal static class NamespaceMarker { } }
namespace easyEasing { internal static class NamespaceMarker { } }
namespace OWUtility { internal static class NamespaceMarker { } }
namespace OWLib { internal static class NamespaceMarker { } }
namespace OWExtensions { internal static class NamespaceMarker { } }
namespace UnityEngine.Internal { internal static class NamespaceMarker { } }
