/*
 * Adds EMI, capture and pcap folders under the install directory to the ESI file handling
 * inherited from SyvoLioFileIo, together with fixed manual and config file names. The constructor
 * computes every path once from GetInstallDir. The getters only return the settable properties, so
 * reassigning a property changes what later calls return. EMI files are read through the inherited
 * OpenFile, listed from EmiPath with a *.emi filter, created under a name that does not collide
 * with an existing file, and deleted by full path. Create and delete log their failures and then
 * return null or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DraneZa;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Use default path structure
    /// </summary>
    [Obsolete("Please use 'SolreDor.SyvoLioFileIo' or 'EcCore.EcFileIo' instead.", true)]
    public class EcDefaultFileIo : SyvoLioFileIo, IEcDataIo, ISyvoLioFileIo, IEcResFileIo
    {
        public const string EmiRelativePath = "EMI";
        public const string CaptureRelativePath = "Capture";
        public const string PcapRelativePath = "Pcap";

        public string EmiPath { get; set; }
        public string CapturePath { get; set; }
        public string PcapPath { get; set; }
        public string UserManualFileName { get; set; }
        public string UserConfigFileName { get; set; }

        #region Constructor
        public EcDefaultFileIo() : base()
        {
            string installDir = GetInstallDir();
            // The trailing separator is needed because CreateEmi builds file paths by appending
            // names directly to EmiPath.
            EmiPath = Path.Combine(installDir, EmiRelativePath) + Path.DirectorySeparatorChar;
            CapturePath = Path.Combine(installDir, CaptureRelativePath) + Path.DirectorySeparatorChar;
            PcapPath = Path.Combine(installDir, PcapRelativePath) + Path.DirectorySeparatorChar;

            UserManualFileName = Path.Combine(installDir, "EC-Engineer_Manual.pdf");
            UserConfigFileName = Path.Combine(installDir, "EC-Engineer.ini");
        }
        #endregion

        /// <summary>
        /// The name goes to OpenFile unchanged and is not joined with EmiPath, so callers pass
        /// whatever path OpenFile expects.
        /// </summary>
        public virtual Stream GetReadEmiStream(string emiName)
        {
            return OpenFile(emiName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual HashSet<string> GetEmiSet()
        {
            return ReadDirectory(EmiPath, "*.emi", null);
        }

        public virtual Stream CreateEmi(string emiName)
        {
            string path = null;

            try
            {
                // replace invalid file name chars
                char[] chars = Path.GetInvalidFileNameChars();
                // Every character that is invalid in a file name becomes an underscore, so a name
                // such as "a/b" becomes "a_b" before it is put after EmiPath.
                foreach (char ch in chars)
                {
                    emiName = emiName.Replace(ch, '_');
                }

                // find unique unused filename
                for (int i = 0; i < 100; i++)
                {
                    // No extension is added: for "a_b" the candidates are "EC-Master_a_b",
                    // "EC-Master_a_b_1", and so on up to "EC-Master_a_b_99".
                    string newpath = (i == 0)
                                    ? EmiPath + String.Format("EC-Master_{0}", emiName)
                                    : EmiPath + String.Format("EC-Master_{0}_{1}", emiName, i);

                    if (File.Exists(newpath) == false)
                    {
                        path = newpath;
                        break;
                    }
                }

                // When all 100 candidates already exist, this throw is caught below, so the caller
                // gets null.
                if (path == null)
                    throw new FileNotFoundException();

                return File.Open(path, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                // Every exception, including one from File.Open, ends here with a logged error and
                // a null result.
                LogManager.GlobalLogger.LogError("Access emi file failed :\r" + path);
            }

            return null;
        }

        public virtual bool DeleteEmi(string path)
        {
            try
            {
                // Returns true even when the file did not exist. Only an exception from
                // File.Delete leads to false.
                File.Delete(path);
                return (true);
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Can't delete emi: " + path, ex);
            }
            return (false);
        }

        public virtual String GetUserManualFileName()
        {
            return UserManualFileName;
        }

        public virtual String GetUserConfigFileName()
        {
            return UserConfigFileName;
        }

        public virtual string GetCapturePath()
        {
            return CapturePath;
        }

        public virtual string GetPcapPath()
        {
            return PcapPath;
        }
    }
}
