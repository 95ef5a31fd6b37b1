using System.IO;
using System.Runtime.CompilerServices;

namespace Tests.Support
{
    /// <summary>Finds files of the repository from the test sources' location.</summary>
    public static class Paths
    {
        public static string Root([CallerFilePath] string source = "")
        {
            string dir = Path.GetDirectoryName(source);
            while (dir != null && !File.Exists(Path.Combine(dir, "Robotics.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>A file under 003_SolreDor/examples (the example program's input files).</summary>
        public static string Examples(string relative) => Path.Combine(Root(), "003_SolreDor", "examples", relative);
    }
}
