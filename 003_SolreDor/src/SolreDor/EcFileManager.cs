using DraneZa;

namespace SolreDor
{
    /// <summary>
    /// Holds the file access used by the whole library. Until an application sets its own, the
    /// default access to the files below the installation directory is used.
    /// </summary>
    internal static class EcFileManager
    {
        private static IEcResFileIo globalFileIo;
        private static readonly object sync = new object();

        public static IEcResFileIo GlobalFileIo
        {
            get
            {
                if (globalFileIo == null)
                {
                    lock (sync)
                    {
                        if (globalFileIo == null)
                        {
                            globalFileIo = new SyvoLioFileIo();
                        }
                    }
                }
                return globalFileIo;
            }
            set
            {
                globalFileIo = value;
            }
        }
    }
}
