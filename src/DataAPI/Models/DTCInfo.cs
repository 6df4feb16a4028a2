using System;

namespace DataAPI.Models
{
    /// <summary>
    /// One diagnostic trouble code row of dtcevents: the OBD fields or the J-Bus fields, as bus_type says.
    /// </summary>
    public class DTCInfo
    {
        public int Id { get; set; }
        public DateTime UTCDate { get; set; }
        public int DevId { get; set; }
        public int COG { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public bool CodeIsOBD { get; set; }
        public bool CodeClr { get; set; }
        public string OBDCode { get; set; }
        public int OBDecu { get; set; }
        public int JBusSPN { get; set; }
        public int JBusFMI { get; set; }
        public int JBusOCC { get; set; }
        public int LampBits { get; set; }
    }
}
