using System;

namespace TaldaLia.Device
{
    /// <summary>
    /// Holds inforfation about device identification
    /// </summary>
    public class BeaconAutoConfiguration
    {
        /// <summary>
        /// Units identification
        /// </summary>
        public BeaconIdentifier Identifier { get; private set; }

        /// <summary>
        /// Units informations
        /// </summary>
        public BeaconInformation Information { get; set; }

        /// <summary>
        /// Units configuration
        /// </summary>
        public BeaconConfig Configuration { get; set; }

        /// <summary>
        /// Units picture
        /// </summary>
        public BeaconPicture Picture { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public BeaconAutoConfiguration()
        {
            // Identifier is created here and has a private setter, so it is never null.
            // Information, Configuration and Picture stay null until assigned.
            Identifier = new BeaconIdentifier();
        }
    }

    /// <summary>
    /// Holds information about device informations
    /// </summary>
    public class BeaconIdentifier
    {
        /// <summary>
        /// Identifies wether the identifier contains valid information
        /// </summary>
        public bool IsValid { get { return MacAddress != 0 || !string.IsNullOrEmpty(SerialNumber) || !string.IsNullOrEmpty(InventoryNumber); } }

        /// <summary>
        /// MacAddress
        /// </summary>
        public UInt32 MacAddress { get; set; }

        /// <summary>
        /// SerialNumber
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// InventoryNumber
        /// </summary>
        public string InventoryNumber { get; set; }

        /// <summary>
        /// Returns a string of the identifier
        /// Format XX:XX:XX:XX - SERIALNUMBER - INVENTORYNUMBER
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // IsValid needs only one of MAC, serial or inventory number, and a MAC of 0 counts as
            // absent. How empty parts are printed is decided by Beacon.BuildBeaconId.
            return Beacon.BuildBeaconId(MacAddress, SerialNumber, InventoryNumber);
        }
    }
}
