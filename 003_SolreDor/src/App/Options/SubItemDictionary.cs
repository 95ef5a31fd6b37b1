/*
 * Sorted map from sub-item key to SubItem2, so sub-items enumerate in ascending key order.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace App.Options
{
    class SubItemDictionary :
        SortedDictionary<uint, SubItem2>
    {
    }
}
