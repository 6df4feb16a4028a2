/*
 * A plain data holder for one spreader and GPS reading: time, device, position, speed and course,
 * distances and odometer, on flags and amounts for dry, liquid and PW material, blast amounts, an
 * alarm value, air and surface temperatures, plow, wing and tow flags, and rates with their mode.
 */
using System;

namespace DataAPI.Models
{
    /// <summary>
    /// One spreader and GPS row of spreader_gps.
    /// </summary>
    public class VehicleInfo
    {
        /// <summary>
        /// The tests page by this key: api/VehicleInfo/20/2 returns 21 and 22, the two rows after
        /// Id 20.
        /// </summary>
        public int Id { get; set; }
        public bool spData { get; set; }
        public DateTime UTCDate { get; set; }
        public int DevId { get; set; }
        public int SOG { get; set; }
        public int COG { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Dist { get; set; }
        public double DistLiq { get; set; }
        public double DistMat1 { get; set; }
        public double DistMat2 { get; set; }
        public double Odom { get; set; }
        public bool DryOn { get; set; }
        public bool LiqOn { get; set; }
        public bool PWOn { get; set; }
        public double DryAmt { get; set; }
        public double DryAmtMat1 { get; set; }
        public double DryAmtMat2 { get; set; }
        public double LiqAmt { get; set; }
        public double PWAmt { get; set; }
        public double BlastDryAmt { get; set; }
        public double BlastLiqAmt { get; set; }
        public int Alarm { get; set; }
        public double AirTemp { get; set; }
        public double SurfTemp { get; set; }
        public bool Plow { get; set; }
        public bool Wing { get; set; }
        public bool Tow { get; set; }
        public int spType { get; set; }
        public double DryRate { get; set; }
        public double WetRate { get; set; }
        public int RateMode { get; set; }
    }
}
