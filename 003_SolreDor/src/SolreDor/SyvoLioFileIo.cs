/*
 * Resolves, reads, writes, copies and deletes ESI XML device descriptions and related files in
 * folders derived from the install directory: EtherCAT for XML sources, EtherCAT_bin for derived
 * binary files, Schema, and ESICache.xml at the install root. Relative names are joined onto
 * EsiPath or EsiBinPath, and rooted names are used as given. Adding or deleting an ESI also
 * removes the files in EsiBinPath whose names begin with that ESI's name. Read methods mostly
 * return null on failure after logging or asserting. AddEsi, AddEsiReference, DeleteEsi and
 * ExportEsi let file-system exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa.Logger;
using System.IO;
using DraneZa;

namespace SolreDor
{
    public class SyvoLioFileIo : EcResFileIo, ISyvoLioFileIo, IEcResFileIo
    {
        public const string EsiRelativePath = "EtherCAT";
        public const string EsiBinRelativePath = "EtherCAT_bin";
        public const string SchemaRelativePath = "Schema";

        public const string EsiCacheRelativeFilename = "ESICache.xml";

        public string EsiCacheFilename { get; set; }
        public string EsiPath { get; set; }
        public string EsiBinPath { get; set; }
        public string SchemaPath { get; set; }
        public string LogFileName { get; set; }

        #region Construtor
        /// <summary>
        /// Init all fields with relative to installDir path
        /// </summary>
        public SyvoLioFileIo()
        {
            string installdir = GetInstallDir();
            EsiCacheFilename = Path.Combine(installdir, EsiCacheRelativeFilename);
            // The trailing separator matters because AddEsi, AddEsiReference and FindEsi
            // concatenate names directly onto EsiPath. For example, install dir "C:\App" yields
            // "C:\App\EtherCAT\".
            EsiPath = Path.Combine(installdir, EsiRelativePath) + Path.DirectorySeparatorChar;
            EsiBinPath = Path.Combine(installdir, EsiBinRelativePath) + Path.DirectorySeparatorChar;
            SchemaPath = Path.Combine(installdir, SchemaRelativePath) + Path.DirectorySeparatorChar;
        }
        #endregion

        #region Interface IEniFileIo Members
        public virtual Stream GetReadEsiCacheStream()
        {
            return OpenFile(EsiCacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual Stream GetWriteEsiCacheStream()
        {
            // FileMode.Create truncates an existing cache file, and FileShare.None blocks other
            // readers while it is being written.
            return OpenFile(EsiCacheFilename, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public virtual Stream GetReadEsiBinStream(string binFileName)
        {
            try
            {
                // An empty name, a missing file and a missing folder all give null without
                // logging. Only unexpected errors are logged.
                if (String.IsNullOrEmpty(binFileName))
                    return null;

                if (!Path.IsPathRooted(binFileName))
                    binFileName = Path.Combine(EsiBinPath, binFileName);

                if (!File.Exists(binFileName))
                    return null;

                return File.Open(binFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Access esi file failed : " + binFileName + " Fatal error possible", ex);
                return null;
            }
        }

        public virtual Stream GetWriteEsiBinStream(string binFileName)
        {
            try
            {
                if (String.IsNullOrEmpty(binFileName))
                    return null;

                // The folder is created on demand because File.Open with FileMode.Create fails
                // when the directory does not exist.
                if(!Directory.Exists(EsiBinPath))
                    Directory.CreateDirectory(EsiBinPath);

                if (!Path.IsPathRooted(binFileName))
                    binFileName = Path.Combine(EsiBinPath, binFileName);
                
                // An existing binary with the same name is truncated and overwritten.
                return File.Open(binFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Access esi file failed : " + binFileName + " Fatal error possible", ex);
                return null;
            }
        }

        /// <summary>
        /// Make path absolute based on Instalation dirrectory
        /// </summary>
        public virtual Stream GetReadEsiStream(string esiName)
        {
            try
            {
                // Rooted names are used as given. Otherwise "Dev.xml" becomes EsiPath + "Dev.xml".
                if (!Path.IsPathRooted(esiName))
                    esiName = Path.Combine(EsiPath, esiName);

                return OpenFile(esiName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Access esi file failed : " + esiName + " Fatal error possible", ex);
                return null;
            }
        }

        public virtual Stream GetReadRelativeFileStream(string reference, string referer)
        {
            InternalError.AssertArgument(reference != null && referer != null);

            try
            {
                // A rooted referer anchors the reference at its own folder: referer
                // "C:\in\Dev.xml" and reference "Sub\X.xml" open "C:\in\Sub\X.xml". A non-rooted
                // referer falls back to EsiPath.
                String pathToJoin = Path.IsPathRooted(referer) ? Path.GetDirectoryName(referer) : EsiPath;

                return OpenFile(Path.Combine(pathToJoin, reference), FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                // If the assertion returns instead of throwing, the method falls through and
                // returns null.
                InternalError.Assert(false, ex.Message);
            }

            return null;
        }

        public virtual HashSet<string> GetEsiSet()
        {
            return ReadDirectory(EsiPath, "*.xml", EsiCacheRelativeFilename);
        }

        /// <summary>
        /// Copy esi into EtherCAT folder
        /// </summary>
        public virtual bool AddEsi(string path)
        {
            // Only the part after the last separator names the copy. A path with no separator
            // returns false and copies nothing.
            int i = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (i != -1)
            {
                if(!Directory.Exists(EsiPath))
                    Directory.CreateDirectory(EsiPath);

                FileInfo fi = new FileInfo(path);

                // The read-only flag is cleared on the source file itself, not on the copy.
                if (fi.IsReadOnly)
                    fi.IsReadOnly = false;

                // The overwrite flag replaces an ESI of the same name that is already in EsiPath.
                File.Copy(path, EsiPath + path.Substring(i + 1), true);

                if (Directory.Exists(EsiBinPath))
                {
                    string[] files = Directory.GetFiles(EsiBinPath);

                    foreach (string file in files)
                    {
                        String filename = Path.GetFileName(file);
                        // This is a prefix match, so "Dev.xml" also removes binaries such as
                        // "Dev.xml.bin". These are derived from the replaced file and would
                        // otherwise be read back stale.
                        if (filename.StartsWith(path.Substring(i + 1)))
                            File.Delete(file);
                    }
                }
                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Copy esi reference into EtherCAT folder
        /// </summary>
        public virtual bool AddEsiReference(string esiName, string reference)
        {
            reference = FixPlatformPath(reference);

            int i = esiName.LastIndexOf(Path.DirectorySeparatorChar);
            if (i != -1)
            {
                // Only one leading "..\" is removed, and the result is resolved against the ESI's
                // own folder. For esiName "C:\in\Dev.xml" and reference "..\LCA\X.xml", the source
                // is "C:\in\LCA\X.xml" and the target is EsiPath + "LCA\X.xml".
                if (reference.StartsWith(".." + Path.DirectorySeparatorChar))
                {
                    reference = reference.Substring(3);
                }
                String reffolderPath = esiName.Substring(0, i + 1);

                String refrealFilePath = reffolderPath + reference;

                String refrelFilePath = EsiPath + reference;

                // This rejects references that would land outside EsiPath. For example,
                // "..\..\x.xml" still starts with "..\x.xml" after one strip, which resolves to
                // the install directory, so the method returns false.
                if (!IsInsideFolder(EsiPath, refrelFilePath))
                    return false;

                // Create all subfoldres for reference path
                if (reference.IndexOf(Path.DirectorySeparatorChar) != -1)
                {
                    String path = EsiPath + reference.Substring(0, reference.LastIndexOf(Path.DirectorySeparatorChar));
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    // re-fix path since some samples give reference stuff like:
                    // LCA/EK130/EL4131_0000_v1_3.xml
                    // -but the actual file is-
                    // LCA/Device/AnalogOut/EK1310/EL4131_0000_v1_4.xml
                    if (!File.Exists(refrealFilePath))
                    {
                        // The fallback drops the first folder segment: if "C:\in\LCA\X.xml" is
                        // missing but "C:\in\X.xml" exists, the latter is copied instead.
                        String relativePathToReferencedDir = reference.Substring(reference.IndexOf(Path.DirectorySeparatorChar) + 1);
                        if (File.Exists(reffolderPath + relativePathToReferencedDir))
                        {
                            refrealFilePath = reffolderPath + relativePathToReferencedDir;
                        }
                    }
                }

                // The source may still not exist here. In that case File.Copy throws to the
                // caller.
                FileInfo fi = new FileInfo(refrealFilePath);
                if (fi.Exists && fi.IsReadOnly)
                    fi.IsReadOnly = false;

                File.Copy(refrealFilePath, refrelFilePath, true);
                
                return true;
            }

            return false;
        }


        private static bool IsInsideFolder(string folder, string filePath)
        {
            string basePath = Path.GetFullPath(folder);
            // The appended separator keeps a sibling such as "C:\App\EtherCAT_bin\x" from matching
            // the base "C:\App\EtherCAT" by plain prefix.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool DeleteEsi(string path)
        {
            // This is taken before the path is rewritten. A rooted path gives only the file name,
            // and a relative path is kept as given, including any subfolders, for the binary
            // prefix match below.
            String reference = Path.IsPathRooted(path) ? Path.GetFileName(path) : path;

            if (!Path.IsPathRooted(path))
                path = Path.Combine(EsiPath, path);

            path = FixPlatformPath(path);
            
            // A file that is already absent counts as successfully deleted, and no binaries or
            // folders are touched.
            if (!File.Exists(path))
            {
                return true;
            }

            File.Delete(path);

            if (Directory.Exists(EsiBinPath))
            {
                String[] files = Directory.GetFiles(EsiBinPath);

                foreach (String file in files)
                {
                    String filename = Path.GetFileName(file);
                    if (filename.StartsWith(reference))
                        File.Delete(file);
                }
            }

            int i = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (i != -1)
            {
                String dirPath = path.Substring(0, i + 1);

                // The containing folder is removed only when nothing else remains in it, so
                // subfolders created by AddEsiReference do not pile up empty.
                if (!Directory.GetDirectories(dirPath).Any() && !Directory.GetFiles(dirPath).Any())
                {
                    Directory.Delete(dirPath);
                }
            }

            return true;
        }

        public virtual String FindEsi(string path)
        {
            try
            {
                // Only the file name is used, and it is looked up directly in EsiPath and not in
                // its subfolders. A path with no separator gives null.
                int i = path.LastIndexOf(Path.DirectorySeparatorChar);
                if (i != -1)
                {
                    String newpath = EsiPath + path.Substring(i + 1);

                    return File.Exists(newpath) ? newpath : null;
                }
            }
            catch (Exception)
            {
                // A null path or similar failure asserts. If the assertion returns, the result is
                // null.
                InternalError.Assert(false, "bad path");
            }

            return null;
        }

        public virtual bool ExportEsi(string sourceFileName, string destFileName)
        {
            if (!Path.IsPathRooted(sourceFileName))
                sourceFileName = Path.Combine(EsiPath, sourceFileName);

            sourceFileName = FixPlatformPath(sourceFileName);
            destFileName   = FixPlatformPath(destFileName);

            // create destination folder
            int i = destFileName.LastIndexOf(Path.DirectorySeparatorChar);
            // dirPath excludes the trailing separator. For "D:\out\Dev.xml" it is "D:\out".
            if (i != -1)
            {
                String dirPath = destFileName.Substring(0, i);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
            }

            // if file exists remove it
            if (File.Exists(destFileName))
            {
                // File.Copy without the overwrite flag throws when the target exists, so the old
                // file is deleted first.
                File.Delete(destFileName);
            }

            File.Copy(sourceFileName, destFileName);

            return true;
        }

        public virtual Stream GetReadSchemaStream(string schemaName)
        {
            // The schema file is opened only when AssertArgument returns false for the non-null
            // check.
            if (InternalError.AssertArgument(schemaName != null))
                return null;

            return OpenFile(Path.Combine(SchemaPath, schemaName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual bool DeleteEtherCatBinFolder()
        {
            try
            {
                if (Directory.Exists(EsiBinPath))
                {
                    // The delete is recursive, so the whole binary folder is removed.
                    // GetWriteEsiBinStream recreates it on demand.
                    Directory.Delete(EsiBinPath, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure is logged only as a warning, and the caller sees false.
                LogManager.GlobalLogger.LogMsg(LogLevel.Warning, ex.Message);
            }
            return false;
        }

        public virtual String GetLogFileName()
        {
            return LogFileName;
        }

        /// <summary>
        /// Return schema dirictory or null if not exist
        /// </summary>
        public virtual String GetSchemaPath()
        {
            try
            {
                // If checking existence throws, SchemaPath is still returned instead of null.
                return Directory.Exists(SchemaPath) ? SchemaPath : null;
            }
            catch (Exception)
            {
                return SchemaPath;
            }
        }
        #endregion
    }
}
