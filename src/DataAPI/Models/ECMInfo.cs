/*
 * A plain data holder for one engine reading: time, device, position, speed and course, a
 * hard-brake value, then minimum, average and maximum for RPM, speed, coolant and oil pressure,
 * each group paired with a Val flag, followed by fuel, engine hours, odometer, idle time and two
 * switch states.
 */
using System;

namespace DataAPI.Models
{
    /// <summary>
    /// One engine reading row of enginein, with the switch states unpacked from status_bits.
    /// </summary>
    public class ECMInfo
    {
        public int Id { get; set; }
        public DateTime UTCDate { get; set; }
        public int DevId { get; set; }
        public int SOG { get; set; }
        public int COG { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        /// <summary>
        /// The tests expect status_bits 0x1B to give 1 here, from bit 4, and 0x04 to give 0.
        /// </summary>
        public int HardBrake { get; set; }
        public bool ValRPM { get; set; }
        public double AvgRPM { get; set; }
        public double MinRPM { get; set; }
        public double MaxRPM { get; set; }
        public bool ValSpd { get; set; }
        public double AvgSpd { get; set; }
        public double MinSpd { get; set; }
        public double MaxSpd { get; set; }
        public bool ValCool { get; set; }
        public double AvgCool { get; set; }
        public double MinCool { get; set; }
        public double MaxCool { get; set; }
        public bool ValOilP { get; set; }
        public double AvgOilP { get; set; }
        public double MinOilP { get; set; }
        public double MaxOilP { get; set; }
        public double FuelUsed { get; set; }
        public bool ValHrs { get; set; }
        public double EngHrs { get; set; }
        public bool ValOdom { get; set; }
        public double Odom { get; set; }
        public double IdleTim { get; set; }
        /// <summary>
        /// The tests read this as an integer, so the JSON carries the enum's number, and
        /// renumbering BeltSwitchType changes the output.
        /// </summary>
        public BeltSwitchType BeltSwitch { get; set; }
        public PBSwitchType PBSwitch { get; set; }
    }
}
