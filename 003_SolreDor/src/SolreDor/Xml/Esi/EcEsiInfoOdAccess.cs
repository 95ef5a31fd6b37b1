namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOdAccess

    /// <summary>
    /// Config Access.
    /// </summary>
    /// <remarks>
    /// Corresponds to xml tag "Access" (<see cref="EcEsiInfoOdFlags"/>).
    /// </remarks>
    public class EcEsiInfoOdAccess
    {
        #region Properties

        /// <summary>
        /// Access flags.
        /// </summary>
        public EcEsiInfoOdAccessFlags AccessFlags			{ get; set; }

        /// <summary>
        /// No read process data restrictions.
        /// </summary>
        public EcEsiInfoOdAccessRestrictions ReadRestrictions	{ get; set; }

        /// <summary>
        /// No write process data restrictions.
        /// </summary>
        public EcEsiInfoOdAccessRestrictions WriteRestrictions	{ get; set; }
        #endregion
    }
    #endregion
}
