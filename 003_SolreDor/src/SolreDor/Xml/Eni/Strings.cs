namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// Messages and comments of the ENI document writer.
    /// </summary>
    internal static class Strings
    {
        public const string BaseXmlParser_ISerializationInfoObjectMustNotBeNull = "The serialization info must not be null.";
        public const string BaseXmlParser_XmlWriterToStreamMustNotBeNull = "The XML writer must not be null.";
        // {0}: assembly version
        public const string SyvoLioFile_GenerateXml_CreateEngineVersionComment = "Created by the ENI engine, version {0}";
        public const string SyvoLioFile_GenerateXml_CreateEngineVersionCommentMinialInfo = "Created by the ENI engine";
        public const string SyvoLioFile_Save_FilenameVarialbeIsInvalid = "The file name is invalid.";
    }
}
