using System.IO;

namespace DraneZa
{
    /// <summary>
    /// Access to the resource files of the application (ESI files, schemas, caches). Every stream
    /// handed out by an implementation is given back through <see cref="ReleaseStream"/>.
    /// </summary>
    public interface IEcResFileIo
    {
        /// <summary>Gives back a stream opened by the implementation and closes it.</summary>
        void ReleaseStream(Stream stream);
    }
}
