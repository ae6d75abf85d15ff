/*
 * Wraps a tester's self-test byte as a result word plus a finished flag; the test counts as passed
 * only when the whole word is zero.
 */
namespace TaldaLia.Device
{
    public class TesterSelfTestResult
    {
        private const uint SELFTS_OK = 0x00000000;
        private const uint SELFTS_X_TX = 0x00000001;
        private const uint SELFTS_X_RX = 0x00000002;
        private const uint SELFTS_Y_RX = 0x00000004;
        private const uint SELFTS_Z_RX = 0x00000008;
        private const uint SELFTS_ACCEL = 0x00000010;
        private const uint SELFTS_GYRO = 0x00000020;

        private uint selfTestResult;
        public uint SelfTestResult
        {
            get { return selfTestResult; }
        }
        private bool finished;

        /// <summary>
        /// The one-argument form marks the result as finished. Because the input is a byte, only
        /// the lowest eight bits of the word can ever be set.
        /// </summary>
        public TesterSelfTestResult(byte selfTestResult)
        {
            this.selfTestResult = (uint)selfTestResult;
            this.finished = true;
        }

        public TesterSelfTestResult(byte selfTestResult, bool finished)
        {
            this.selfTestResult = (uint)selfTestResult;
            this.finished = finished;
        }

        public bool IsSelfTestPassed()
        {
            return (this.selfTestResult == SELFTS_OK);
        }

        public bool SelfTestFinished()
        {
            return this.finished;
        }
    }
}
