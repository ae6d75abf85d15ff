/*
 * Plain holder for a tester's software version, serial number and two flags. The setters store
 * values without checks, and the serial number starts empty rather than null.
 */
namespace TaldaLia.Device
{
    public class Tester
    {

        private SwVersion swVersion;
        public SwVersion TesterSwVersion
        {
            get { return swVersion; }
            set { swVersion = value; }
        }

        private string testerSerialNb = "";

        public string TesterSerialNb
        {
            get { return testerSerialNb; }
            set { testerSerialNb = value; }
        }

        private bool isUSBStickDongle = false;

        public bool IsUSBStickDongle
        {
            get
            { return isUSBStickDongle; }
            set
            { this.isUSBStickDongle = value; }
        }

        /// <summary>
        /// Both flags start false until a caller sets them.
        /// </summary>
        bool isTesterConnected = false;
        public bool IsTesterConnected
        {
            get
            { return isTesterConnected; }
            set
            { this.isTesterConnected = value; }
        }


    }
}
