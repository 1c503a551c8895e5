/*
 * Checks the simple name of an assembly resolve request to decide whether to ignore it; with only
 * a default case, every request returns false.
 */
using System.Reflection;

namespace TalmeVio.Reflection
{
    static public class NugetRedirects
    {
        public static bool IgnoreAssemblyResolution(System.ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);

            switch (name.Name)
            {
                default:
                    return false;
            }
        }
    }
}
