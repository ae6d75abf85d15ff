/*
 * Wraps the status word from a beacon self-test and answers, one flag at a time, which checks
 * reported a problem. A value of zero means the test passed. Bits 0 and 1 flag the battery, and
 * bits 2 to 9 each flag one failed component.
 */
namespace TaldaLia.Device
{
    public class BeaconSelfTestResult
    {
        private uint selfTestResult;

        public uint SelfTestResult
        {
            get { return selfTestResult; }
        }

        /// <summary>
        /// Any set bit, even a battery flag alone, makes IsSelfTestPassed return false.
        /// </summary>
        private const uint SELFTS_OK        = (0);          
        private const uint SELFTS_BATTERY_LOW = (1);        
        private const uint SELFTS_BATTERY_EMPTY = (2);      
        private const uint SELFTS_X_TX      = (1 << 2);
        private const uint SELFTS_X_RX      = (1 << 3);
        private const uint SELFTS_Y_RX      = (1 << 4);
        private const uint SELFTS_Z_RX      = (1 << 5);
        private const uint SELFTS_WLINK		= (1 << 6);
        private const uint SELFTS_ACCEL     = (1 << 7);
        private const uint SELFTS_COMPASS   = (1 << 8);
        private const uint SELFTS_FLASH     = (1 << 9);

        public BeaconSelfTestResult(uint selfTestResult)
        {
            this.selfTestResult = selfTestResult;
        }

        /// <summary>
        /// For 0x84, bits 2 and 7 are set, so this returns false while IsX_TxFailed and
        /// IsAccelFailed return true.
        /// </summary>
        public bool IsSelfTestPassed()
        {
            return (selfTestResult == SELFTS_OK);
        }

        public bool IsBatteryLow()
        {
            // Each check masks a single bit, so several flags can be true at once and bits above 9
            // are ignored.
            return ((selfTestResult & SELFTS_BATTERY_LOW) == SELFTS_BATTERY_LOW);
        }

        public bool IsBatteryEmpty()
        {
            return ((selfTestResult & SELFTS_BATTERY_EMPTY) == SELFTS_BATTERY_EMPTY);
        }

        public bool IsX_TxFailed()
        {
            return ((selfTestResult & SELFTS_X_TX) == SELFTS_X_TX);
        }

        public bool IsX_RxFailed()
        {
            return ((selfTestResult & SELFTS_X_RX) == SELFTS_X_RX);
        }

        public bool IsY_RxFailed()
        {
            return ((selfTestResult & SELFTS_Y_RX) == SELFTS_Y_RX);
        }

        public bool IsZ_RxFailed()
        {
            return ((selfTestResult & SELFTS_Z_RX) == SELFTS_Z_RX);
        }

        public bool IsWLinkFailed()
        {
            return ((selfTestResult & SELFTS_WLINK) == SELFTS_WLINK);
        }

        public bool IsAccelFailed()
        {
            return ((selfTestResult & SELFTS_ACCEL) == SELFTS_ACCEL);
        }

        public bool IsCompassFailed()
        {
            return ((selfTestResult & SELFTS_COMPASS) == SELFTS_COMPASS);
        }

        public bool IsFlashFailed()
        {
            return ((selfTestResult & SELFTS_FLASH) == SELFTS_FLASH);
        }
    }
}
