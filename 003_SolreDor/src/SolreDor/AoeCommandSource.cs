using System;
using System.Collections.Generic;
using App.Layout;

namespace SolreDor
{
    internal class AoeCommandSource
    {
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public uint DataLength { get; set; }
        public bool Fixed { get; set; }
        public List<ResultCode> Transitions { get; set; } = new List<ResultCode>();
    }
}
