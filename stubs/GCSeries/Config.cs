// Stand-in for the GCSeries.Config namespace: the project only imports it (`using GCSeries.Config;`)
// and uses none of its members; this marker type lets the namespace exist.
namespace GCSeries.Config
{
    internal static class ZConfigNamespace { }
}
