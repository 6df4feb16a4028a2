namespace DataAPI.Models
{
    /// <summary>
    /// Seat belt switch state, the two-bit value in bits 2-3 of status_bits.
    /// </summary>
    public enum BeltSwitchType
    {
        Off = 0,
        On = 1,
        Error = 2,
        NotAvailable = 3
    }

    /// <summary>
    /// Parking brake switch state, the two-bit value in bits 0-1 of status_bits.
    /// </summary>
    public enum PBSwitchType
    {
        Off = 0,
        On = 1,
        Error = 2,
        NotAvailable = 3
    }
}
