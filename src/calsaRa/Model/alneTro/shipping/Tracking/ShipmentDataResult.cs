/*
 * Holds shipment data as a header, a separator and per-key shipments, each with string content.
 * Both classes carry Obsolete with error set to true, so any use of them fails to compile.
 */
using System;
using System.Collections.Generic;

namespace calsaRa.Model.alneTro.Api.Tracking
{
    [System.Obsolete("This class is marked as deprecated/obsolete. Use FileExport>OrderExportResult instead.", true)]
    public class ShipmentDataResult
    {
        public string header { get; set; }
        public string separator { get; set; }
        public Dictionary<string, SingleShipment> shipments { get; set; }

        public ShipmentDataResult()
        {

        }
    }

    [System.Obsolete("This class is marked as deprecated/obsolete. Use FileExport>OrderExportResult instead.", true)]
    public class SingleShipment
    {
        public string content { get; set; }

        public SingleShipment()
        { }
    }
}
