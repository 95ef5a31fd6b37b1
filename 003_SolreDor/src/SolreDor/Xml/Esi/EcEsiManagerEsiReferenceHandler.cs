namespace SolreDor.Xml.Esi {

    public class EcEsiManagerEsiReferenceHandler : IEsiManagerEsiReferenceHandler {
        /// <summary>
        /// Called when on esi reference could not be loaded.
        /// </summary>
        /// <param name="esiName">Name of the ESI.</param>
        /// <param name="reference">The reference.</param>
        public virtual void OnEsiReferenceFound(string esiName, string reference){}

        /// <summary>
        /// Called when invalid esi file was found.
        /// </summary>
        /// <param name="esiName">Name of the ESI.</param>
        /// <param name="line">The line.</param>
        /// <param name="pos">The pos.</param>
        /// <param name="msg">The MSG.</param>
        public virtual void OnInvalidEsiFound(string esiName, int line, int pos, string msg){}

        /// <summary>
        /// Called when a duplicated device was found.
        /// </summary>
        /// <param name="esiName1">Name of the esi1.</param>
        /// <param name="esiName2">Name of the esi2.</param>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="revisionNo">The revision no.</param>
        /// <param name="device1">The device1.</param>
        /// <param name="device2">The device2.</param>
        public virtual void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode, uint revisionNo, string device1, string device2){}

        /// <summary>
        /// Called when a device was found that contains invalid entries.
        /// </summary>
        /// <param name="esiName">Name of the esi.</param>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="revisionNo">The revision no.</param>
        /// <param name="device1">The device1.</param>
        /// <param name="device2">The device2.</param>
        public virtual void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo, string device1, string device2){}

        /// <summary>
        /// Called when an device information contained an invalid reference.
        /// </summary>
        /// <param name="esiName">Name of the esi.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="line">The line.</param>
        /// <param name="pos">The pos.</param>
        /// <param name="msg">The MSG.</param>
        public virtual void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg){}
    }
}
