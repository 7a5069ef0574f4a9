// Stand-in for Boo's runtime (NuGet does not serve Boo.Lang): the one member that src/ calls.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static int GetDynamicLength(object o) => o is System.Collections.ICollection c ? c.Count : ((string)o).Length;
    }
}
