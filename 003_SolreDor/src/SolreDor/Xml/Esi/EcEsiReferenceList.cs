namespace SolreDor.Xml.Esi {

    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using App.Strings;
    
    /// <summary>
    /// List of referenced streams, looked up by id
    /// </summary>
    public class EcEsiReferenceList {
        readonly Dictionary<string, Stream> _references = new Dictionary<string, Stream>(System.StringComparer.CurrentCultureIgnoreCase);

        private string EnsureFullPath(string id)
        {
            if(id.IndexOf('/') != -1)
            {
                return id.Replace(StringTable.GetString309(), StringTable.GetString745());
            }

            return id;
        }

        private Stream GetReference(string id)
        {
            id = EnsureFullPath(id);

            if(_references.ContainsKey(id))
                return _references[id];

            string localRef = _references.Keys.FirstOrDefault(p => p.EndsWith(id, System.StringComparison.InvariantCultureIgnoreCase));
            if(localRef != null)
            {
                return _references[localRef];
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="System.IO.Stream"/> with the specified id.
        /// </summary>
        /// <value>The <see cref="System.IO.Stream"/>.</value>
        public Stream this[string id] {
            get {
                if (DraneZa.Logger.InternalError.AssertArgument(id != null, "id argument must not be null"))
                    return null;

                Stream result = GetReference(id);
                if (result == null)
                    return null;

                result.Position = 0;
                return result;
            }
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public string[] Keys {
            get { return _references.Keys.ToArray(); }
        }

        /// <summary>
        /// Determines whether the list contains the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public bool ContainsKey(string id) {
            if (DraneZa.Logger.InternalError.AssertArgument(id != null, "id argument must not be null"))
                return false;

            return GetReference(id) != null;
        }

        /// <summary>
        /// Adds the specified id with data from the specified stream
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="stream">The stream.</param>
        public void Add(string id, Stream stream) {
            if (DraneZa.Logger.InternalError.AssertArgument(id != null, "id argument must not be null"))
                return;
            if (DraneZa.Logger.InternalError.AssertArgument(stream != null, "stream argument must not be null"))
                return;
            if (DraneZa.Logger.InternalError.AssertArgument(stream != null && stream.CanSeek, "Stream must be a stream with support for seek"))
                return; 

            _references.Add(EnsureFullPath(id), stream);
        }

        /// <summary>
        /// Converts the specified info references.
        /// </summary>
        /// <param name="infoReferences">The info references.</param>
        /// <returns></returns>
        public static EcEsiReferenceList Convert(EcEsiReferenceList infoReferences) {
            EcEsiReferenceList result = null;
            if (infoReferences != null) {
                result = new EcEsiReferenceList();
                foreach (string refKey in infoReferences.Keys) {
                    result.Add(refKey, infoReferences[refKey]);
                }
            }
            return result;
        }
    }
}
