// Stand-in for TextMesh Pro, I2 Localization, Malee's reorderable lists and USEngine: the scripts only name
// these namespaces in using lines, so each holds one empty marker type, which lets another assembly see it.
namespace TMPro
{
    internal static class Namespace
    {
    }
}

namespace I2.Loc
{
    internal static class Namespace
    {
    }
}

namespace Malee
{
    internal static class Namespace
    {
    }
}

namespace USEngine
{
    internal static class Namespace
    {
    }
}
