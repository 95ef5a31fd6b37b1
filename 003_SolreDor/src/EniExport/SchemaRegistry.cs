/*
 * Builds compiled XML schema sets for validating description files and hands them out by kind.
 * GetInstance creates the single registry on first use and runs LoadSchemas right away.
 * LoadSchemas fills a list of groups: one group read through the shared file IO when that IO
 * reports a schema path, then one group for each entry of schemaFolders, read from embedded
 * resources. Each group has one slot per SchemaKind. Each slot is filled by LoadSchemaSet, which
 * logs any load or compile failure and returns null instead of throwing. GetSchemaSets then
 * gathers the non-null set of the requested kind from every group, in load order.
 */
using App.Strings;
using SolreDor;
using SolreDor.Xml.Esi;
using DraneZa.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace EniExport
{
    /// <summary>
    ///     Holds the schema sets used to validate the device description files.
    /// </summary>
    internal class SchemaRegistry
    {
        #region members
        /// <summary>
        ///     Max uint value.
        /// </summary>
        public const uint NoGroupId = uint.MaxValue;
        /// <summary>
        /// Name of an unknown group.
        /// </summary>
        public const string UnknownGroupName = "[Unknown Group]";
        public const string SchemaVersion = "9";

        /// <summary>
        /// EtherCAT base.
        /// </summary>
        private const string BaseXsdFileName = "EtherCATBase.xsd";
        /// <summary>
        /// EtherCAT info.
        /// </summary>
        private const string InfoXsdFileName = "EtherCATInfo.xsd";
        /// <summary>
        /// EtherCAT module.
        /// </summary>
        private const string ModuleXsdFileName = "EtherCATModule.xsd";
        /// <summary>
        /// EtherCAT dictionary.
        /// </summary>
        private const string DictXsdFileName = "EtherCATDict.xsd";
        /// <summary>
        /// EtherCAT config.
        /// </summary>
        private const string ConfigXsdFileName = "EtherCATConfig.xsd";
        /// <summary>
        /// EtherCAT input.
        /// </summary>
        private const string InputXsdFileName = "EtherCATInput.xsd";
        /// <summary>
        ///     Defines the name of the EtherCAT diagnostic xsd file.
        /// </summary>
        private const string DiagXsdFileName = "EtherCATDiag.xsd";

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static SchemaRegistry instance;
        /// <summary>
        /// Two resource folder names. LoadSchemas builds one group per entry in this order, so
        /// GetSchemaSets returns their sets in this order, after any path-based group.
        /// </summary>
        private readonly string[] schemaFolders = new string[] { StringTable.GetString889(), StringTable.GetString890() };
        /// <summary>
        /// List of all reference schemas used in the tool
        /// </summary>
        private readonly List<SchemaSetGroup> schemaSetGroups;
        #endregion

        #region Getters

        /// <summary>
        /// Getter for the singleton instance.
        /// </summary>
        public static SchemaRegistry GetInstance()
        {
            // Construction and LoadSchemas run together only on the first call. Later calls return
            // the same groups, so this method never reloads schemas, even if the IO manager's
            // schema path changes afterwards.
            if (instance == null)
            {
                instance = new SchemaRegistry();
                instance.LoadSchemas();
            }
            return instance;
        }
        /// <summary>
        /// Getter for io manager.
        /// </summary>
        public ISyvoLioFileIo GetFileIo()
        {
            // All stream releases in this class go through this static manager, including streams
            // that were opened as embedded resources.
            return SolreDor.Xml.Esi.EcEsiFile.GlobalIoManager;
        }
        
        #endregion

        #region private methods
        /// <summary>
        /// Constructor.
        /// </summary>
        private SchemaRegistry()
        {
            schemaSetGroups = new List<SchemaSetGroup>();
        }
        #endregion

        #region public methods

        /// <summary>
        ///     Get Schems via given XSDs
        /// </summary>
        /// <param name="kind">Defines the kind of schema</param>
        /// <returns>XmlSchemaSet[] of XSDs</returns>
        internal XmlSchemaSet[] GetSchemaSets(SchemaKind kind)
        {
            // A group is skipped when its slot for this kind is null, either because loading
            // failed or because the slot was never set. The array can therefore be empty, and its
            // length need not match GetSetCount. Example: with a schema path present and both
            // folders loading, Info yields two sets, because the path-based group never gets an
            // Info set, while Base yields three.
            List<XmlSchemaSet> result = new List<XmlSchemaSet>();
            foreach (var group in schemaSetGroups)
            {
                if (kind == SchemaKind.Info && group.GetInfoSet() != null)
                {
                    result.Add(group.GetInfoSet());
                }
                else if (kind == SchemaKind.Module && group.GetModuleSet() != null)
                {
                    result.Add(group.GetModuleSet());
                }
                else if (kind == SchemaKind.Dict && group.GetDictSet() != null)
                {
                    result.Add(group.GetDictSet());
                }
                else if (kind == SchemaKind.Config && group.GetConfigSet() != null)
                {
                    result.Add(group.GetConfigSet());
                }
                else if (kind == SchemaKind.Base && group.GetBaseSet() != null)
                {
                    result.Add(group.GetBaseSet());
                }
            }
            return result.ToArray();
        }
        #endregion
        #region private methods

        /// <summary>
        ///     Loads all schemas and creates a schema set
        /// </summary>
        /// <param name="fileNames">Define list of given xsds</param>
        /// <param name="folder">Folder where xsds are located</param>
        /// <returns></returns>
        private XmlSchemaSet LoadSchemaSet(string[] fileNames, string folder = null)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // With no resolver, include and import references inside the schemas are not fetched.
            // Every file a set depends on must be listed in fileNames and added here, which is why
            // the module and config lists repeat the first file of the base list.
            schemaSet.XmlResolver = null;

            foreach (string fileName in fileNames)
            {
                Stream stream = null;
                // location only names the file in the failure log. It keeps this initial text on
                // the path-based branch and is overwritten before each embedded lookup.
                string location = StringTable.GetString58();
                try
                {
                    if (folder == null)
                    {
                        // Without a folder, the bare file name is passed to the IO manager. A null
                        // stream is turned into an exception so that the catch below handles it
                        // like any other failure.
                        stream = GetFileIo().GetReadSchemaStream(fileName);

                        if (stream == null)
                        {
                            throw new FileNotFoundException(
                                StringTable.GetString891() + fileName +
                                StringTable.GetString892());
                        }

                    
                                                              
                            schemaSet.Add(null, XmlReader.Create(new StreamReader(stream)));
                    }
                    else
                    {
                        //walk through directories
                        location = StringTable.GetString893() + folder + StringTable.GetString290() + fileName;
                        // Two resource prefixes are tried in turn, and the second only when the
                        // first returns null. location follows each attempt, so the log names the
                        // last path tried.
                        stream = DraneZa.DraneZaHelper.GetEmbeddedResourceStream(StringTable.GetString894() + folder, fileName);

                        if (stream == null)
                        {
                            location = StringTable.GetString895() + folder + StringTable.GetString290() + fileName;
                            stream = DraneZa.DraneZaHelper.GetEmbeddedResourceStream(StringTable.GetString896() + folder, fileName);
                        }
                        
                        if (stream == null)
                        {
                            throw new FileNotFoundException(
                                StringTable.GetString897() + folder + StringTable.GetString290() + fileName +
                                StringTable.GetString892());
                        }
                        // Add parses the schema from the reader at once, which lets the finally
                        // block release the stream as soon as this iteration ends.
                        schemaSet.Add(null, XmlReader.Create(new StreamReader(stream)));
                    }
                    // The finally block still runs on continue, so each stream is released before
                    // the next file is opened.
                    continue;
                }
                catch (Exception ex)
                {
                    // log exception, but don't stop initialization complete initialization
                    // if there exists a filed for a specific version => extra logging
                    DraneZa.Logger.LogManager.GlobalLogger.LogException(
                        StringTable.GetString898() +
                        location +
                        StringTable.GetString756(), ex);
                    // One unreadable file discards the whole set. The null leaves that group's
                    // slot empty, GetSchemaSets skips it, and LoadSchemas goes on with the
                    // remaining sets.
                    return null;
                }
                finally
                {
                    if (stream != null)
                    {
                        GetFileIo().ReleaseStream(stream);
                    }
                }
            }

            try
            {
                // Compile resolves references between the added schemas. A failure is logged with
                // the file list and also yields null. An empty fileNames array compiles an empty
                // set and returns it.
                schemaSet.Compile();
            }
            catch (Exception ex)
            {
                DraneZa.Logger.LogManager.GlobalLogger.LogException(
                    "Schema set could not be compiled: " + string.Join(", ", fileNames), ex);
                return null;
            }
            return schemaSet;
        }

        /// <summary>
        /// Initialize the Instance object.
        /// </summary>
        public void LoadSchemas()
        {
            SchemaSetGroup newGroup;
            SchemaSetGroup group;

            // are we using embedded or non-embedded schemas?
            if (GetFileIo().GetSchemaPath() != null)
            {
                // N O N - E M B E D D E D  schemas
                // ------------------------------------------------->

                group = new SchemaSetGroup();
                // The path-based group gets only base, module and config sets, so its info and
                // dict slots stay null.
                group.SetBaseSet(
                    LoadSchemaSet(new string[]{
                            StringTable.GetString899(),
                            StringTable.GetString900(),
                            StringTable.GetString901()}));

                group.SetModuleSet(LoadSchemaSet(new string[]{StringTable.GetString899(), StringTable.GetString902()}));
                group.SetConfigSet(LoadSchemaSet(new string[]{StringTable.GetString899(), StringTable.GetString903()}));

                newGroup = group;
                schemaSetGroups.Add(newGroup);
            }

            // Each folder group is added even when some or all of its sets are null, so the list
            // counts groups, not usable sets.
            foreach (var folder in schemaFolders)
            {
                group = new SchemaSetGroup();
                group.SetBaseSet(
                    LoadSchemaSet(
                        new string[]{
                            StringTable.GetString899(),
                            StringTable.GetString900(),
                            StringTable.GetString901()}, folder));

                group.SetInfoSet(LoadSchemaSet(new string[]{StringTable.GetString904()}, folder));
                group.SetDictSet(LoadSchemaSet(new string[]{StringTable.GetString905()}, folder));
                group.SetModuleSet(LoadSchemaSet(new string[]{StringTable.GetString899(), StringTable.GetString902()}, folder));
                group.SetConfigSet(LoadSchemaSet(new string[]{StringTable.GetString899(), StringTable.GetString903()}, folder));
                newGroup = group;
                schemaSetGroups.Add(newGroup);
            }
        }

        /// <summary>
        /// Returns the number of loaded schema set groups.
        /// </summary>
        public int GetSetCount()
        {
            // Two folder groups, plus one when the IO manager reported a schema path, so 2 or 3
            // after the first GetInstance.
            return schemaSetGroups.Count;
        }
        #endregion
        /// <summary>
        /// Class for collecting schemas.
        /// </summary>
        private class SchemaSetGroup
        {
            /// <summary>
            /// Each slot is null until set, and stays null when LoadSchemaSet failed, so readers
            /// must check for null as GetSchemaSets does.
            /// </summary>
            private XmlSchemaSet baseSet;
            private XmlSchemaSet infoSet;
            private XmlSchemaSet moduleSet;
            private XmlSchemaSet dictSet;
            private XmlSchemaSet configSet;

            public XmlSchemaSet GetBaseSet()
            {
                return baseSet;
            }

            public void SetBaseSet(XmlSchemaSet schemaSet)
            {
                baseSet = schemaSet;
            }

            public XmlSchemaSet GetInfoSet()
            {
                return infoSet;
            }

            public void SetInfoSet(XmlSchemaSet schemaSet)
            {
                infoSet = schemaSet;
            }

            public XmlSchemaSet GetModuleSet()
            {
                return moduleSet;
            }

            public void SetModuleSet(XmlSchemaSet schemaSet)
            {
                moduleSet = schemaSet;
            }

            public XmlSchemaSet GetDictSet()
            {
                return dictSet;
            }

            public void SetDictSet(XmlSchemaSet schemaSet)
            {
                dictSet = schemaSet;
            }

            public XmlSchemaSet GetConfigSet()
            {
                return configSet;
            }

            public void SetConfigSet(XmlSchemaSet schemaSet)
            {
                configSet = schemaSet;
            }
        }

        /// <summary>
        /// Selects which slot of each group GetSchemaSets reads. Each member is tested against
        /// exactly one getter there.
        /// </summary>
        internal enum SchemaKind
        {
            Base = 0,
            Info,
            Module,
            Dict,
            Config
        }
    }
}
