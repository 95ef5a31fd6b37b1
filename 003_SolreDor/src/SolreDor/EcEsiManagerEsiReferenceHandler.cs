/*
 * Abstract base for IEsiManagerEsiReferenceHandler that implements the interface by redeclaring
 * its five callbacks as abstract. A concrete subclass must therefore supply each of them itself,
 * because this class gives no default behaviour.
 */
using DraneZa;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    public abstract class EcEsiManagerEsiReferenceHandler : IEsiManagerEsiReferenceHandler
    {
        #region IEsiManagerEsiReferenceHandler Members

        public abstract void OnEsiReferenceFound(string esiName, string reference);
        public abstract void OnInvalidEsiFound(string esiName, int line, int pos, string msg);
        public abstract void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode,
                                                    uint revisionNo, string device1, string device2);
        public abstract void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo,
                                                  string device1, string device2);
        public abstract void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg);

        #endregion
    }
}
