/*
 * Names of the shell's regions: the content region shows the launch screen, then the analysis
 * workspace.
 */
namespace ProcessViz.Infrastructure
{
    public static class RegionNames
    {
        public const string ContentRegion = "ContentRegion";
    }
}
