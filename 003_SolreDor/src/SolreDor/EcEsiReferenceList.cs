/*
 * Holds named streams in a case-insensitive dictionary and passes each key through FixPathInId,
 * both on Add and on every lookup, so stored and queried ids compare in the same form. The indexer
 * and ContainsKey try the exact key first. If that fails, they fall back to the first stored key
 * that ends with the requested id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Strings;
using DraneZa;
using DraneZa.Logger;

namespace SolreDor
{
  public class EcEsiReferenceList
  {
    readonly Dictionary<string, Stream> _references =
      new Dictionary<string, Stream>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Only keys containing '/' are rewritten; any other key is returned unchanged.
    /// </summary>
    string FixPathInId(string key)
    {
      return key.IndexOf('/') != -1 ? key.Replace(StringTable.GetString309(), StringTable.GetString745()) : key;
    }

    public Stream this[string id]
    {
      get
      {
        if (InternalError.AssertArgument(id != null, StringTable.GetString746())) return null;

        id = FixPathInId(id); //CR507576: important for subdirectories
        if (_references.ContainsKey(id))
          return _references[id];

        // When several keys end with the same id, which one wins depends on Dictionary enumeration
        // order; the suffix test ignores case under the invariant culture.
        var item = _references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase));

        if (item != null)
          return _references[item];
        else
          return null;
      }
    }

    public string[] Keys
    {
      get { return _references.Keys.ToArray(); }
    }

    public bool ContainsKey(string id)
      {
      if (InternalError.AssertArgument(id != null, StringTable.GetString747())) return false;

      id = FixPathInId(id); //CR507576: important for subdirectories
      if (_references.ContainsKey(id)) return true;

      var item = _references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase));
      if (item != null) return true;

      return false;
    }

    public void Add(string key, Stream value)
    {
      if (InternalError.AssertArgument(key != null, StringTable.GetString748())) return;
      if (InternalError.AssertArgument(value != null, StringTable.GetString749())) return;

      // Dictionary.Add throws if a key equal to the normalized key, ignoring case, is already
      // present.
      _references.Add(FixPathInId(key), value);
    }
  }
}
