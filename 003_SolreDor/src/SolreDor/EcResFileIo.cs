using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DraneZa;

namespace SolreDor
{
    /// <summary>
    /// File access of the resource files below the installation directory.
    /// </summary>
    public class EcResFileIo : IEcResFileIo
    {
        /// <summary>
        /// Directory of the library assembly (falling back to the application base directory),
        /// ending with a directory separator.
        /// </summary>
        public static string GetInstallDir()
        {
            string dir = null;
            try
            {
                string location = Assembly.GetExecutingAssembly().Location;
                if (!String.IsNullOrEmpty(location))
                {
                    dir = Path.GetDirectoryName(location);
                }
            }
            catch (Exception)
            {
                dir = null;
            }
            if (String.IsNullOrEmpty(dir))
            {
                dir = AppDomain.CurrentDomain.BaseDirectory;
            }
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dir += Path.DirectorySeparatorChar;
            }
            return dir;
        }

        /// <summary>
        /// Adapts a path to the platform: the directory separators are those of the platform, and
        /// on Windows an absolute path without drive letter gets the computer name prepended
        /// (UNC form), for the 260 character limit of paths relative to the current drive.
        /// </summary>
        /// <returns>the adapted path, null if path is null</returns>
        public static string FixPlatformPath(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return path;
            }
            if (EcXmlUtility.GetOsPlatform() != EcXmlUtility.EOsPlatform.EWindows)
            {
                return path.Replace('\\', Path.DirectorySeparatorChar);
            }

            path = path.Replace('/', '\\');
            if (path.Length > 1 && path[0] == '\\' && path[1] != '\\')
            {
                path = @"\\" + Environment.MachineName + path;
            }
            return path;
        }

        /// <summary>
        /// Opens a file; for writing, a missing directory of the file is created first.
        /// </summary>
        public virtual Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share)
        {
            path = FixPlatformPath(path);
            if ((access & FileAccess.Write) != 0)
            {
                string dir = Path.GetDirectoryName(path);
                if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            return new FileStream(path, mode, access, share);
        }

        /// <summary>
        /// Names of the files of a directory that match the search pattern, without the one named
        /// by exclude (compared without case).
        /// </summary>
        /// <returns>the file names relative to path; null if the directory can't be read</returns>
        public virtual HashSet<string> ReadDirectory(string path, string searchPattern, string exclude)
        {
            try
            {
                path = FixPlatformPath(path);
                if (String.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    return null;
                }
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string file in Directory.GetFiles(path, String.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, SearchOption.TopDirectoryOnly))
                {
                    string name = Path.GetFileName(file);
                    if (exclude != null && String.Equals(name, exclude, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    names.Add(name);
                }
                return names;
            }
            catch (Exception ex)
            {
                DraneZa.Logger.LogManager.GlobalLogger.LogException(path, ex);
                return null;
            }
        }

        /// <summary>Closes a stream handed out by this object.</summary>
        public virtual void ReleaseStream(Stream stream)
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
}
