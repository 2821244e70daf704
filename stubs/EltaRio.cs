// Stand-in for the EltaRio library that NinjaUI imports and uses nothing from. A namespace reaches
// another assembly only through a type, so it holds one internal marker.
namespace EltaRio
{
    internal static class Marker { }
}
