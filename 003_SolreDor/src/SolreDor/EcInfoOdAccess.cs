using System;
using App.Layout;

namespace SolreDor
{
    internal class EcInfoOdAccess
    {
        public SolreDor.EniGenerator.EcInfoOdAccessFlags AccessFlags { get; set; }
        public SolreDor.EniGenerator.EcInfoOdAccessRestrictions ReadRestrictions { get; set; }
        public SolreDor.EniGenerator.EcInfoOdAccessRestrictions WriteRestrictions { get; set; }
    }
}
