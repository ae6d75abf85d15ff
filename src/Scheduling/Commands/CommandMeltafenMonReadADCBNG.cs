using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Reads one converter channel, chosen by AdcSources, and returns its raw 16-bit value in
    /// AdcResult.
    /// </summary>
    public class CommandMeltafenMonReadADCBNG : CommandMeltafenMon
    {
        #region BMNG AdC data

        /// <summary> AD-Converter source in BV2 </summary>
        public enum AdcSources
        {
            /// <summary> Service Power source </summary>
            AD_CON_VBATT = 1,
            /// <summary> First temperature sensor </summary>                // AD_CON_SERVPW	  
            AD_CON_TEMP1 = 2,
            /// <summary> Second temperature sensor </summary>               // ADC_SERV_VBATTI	 
            AD_CON_TEMP2 = 3,
            /// <summary> Magnetic field X axis </summary>                   // AD_CON_TEMP1
            AD_CON_MAG_X = 4,
            /// <summary> Magnetic field Y axis </summary>                   // AD_CON_TEMP2
            AD_CON_MAG_Y = 5,
            /// <summary> Transmission power level (current) </summary>      // AD_CON_MAGX
            AD_CON_TX_LEVEL = 7,

            /// <summary> DUT current (BH2) </summary>                       // AD_CON_MAGY
            AD_CON_DUT_CURRENT = 4,
            /// <summary> Hardware version (BH2) </summary>                  // ADC_BEACON_DUT_I
            AD_CON_HW_INDEX = 5,
            /// <summary> DUT voltage (BH2) </summary>                       // AD_CON_TX_LEVEL3
            AD_CON_DUT_VOLTAGE = 7,

            /// <summary> Amplifier supply voltage </summary>
            HW_ADC_AMB_BRIGHT = 2,                         // AMP_VBATT(HW_I)
            /// <summary>
            /// Several names share one number, e.g. HW_ADC_AMB_BRIGHT, AD_CON_AMB_BRIGHT and
            /// AD_CON_TEMP1 are all 2, so converting a value back to a name is ambiguous.
            /// </summary>
            HW_ADC_VBATT = 5,                              // UBATT(HW_II)
            /// <summary> UHf test setup (BNG) </summary>
            HW_ADC_U_TEST = 8,                             // ADC_BEACON_DUT_V
            /// <summary>
            /// Values up to 15 still fit the single byte in which the source is sent.
            /// </summary>
            HW_ADC_I_DUT = 9,                              // ADC_BEACON_DUT_I
            /// <summary> Regulator supply voltage </summary>
            HW_ADC_U_REG = 12,                             // ADC_2_8_UREG(HW_I)
            HW_ADC_HW_INDEX = 14,                          // ADC_HW_INDEX
            HW_ADC_TEMPERATURE = 15,                       // ADC_TEMPERATURE

            /// <summary> Read field strength level </summary>
            AD_CON_AMB_BRIGHT = 2
        }

        #endregion

        private AdcSources adcSource;

        private UInt16 adcResult;
        public UInt16 AdcResult
        {
            get { return this.adcResult; }
        }

        public CommandMeltafenMonReadADCBNG(uint macAdr,AdcSources adcSource)
            : base(macAdr)
        {
            this.adcSource = adcSource;
        }
        /// <summary>
        /// Bytes 0-3 stay zero; the channel number goes in byte 4.
        /// </summary>
        protected override Result Send()
        {
            byte[] parameter = new byte[5];

            parameter[4] = (byte)this.adcSource;

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_ADC_VALUE, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            // The reply value is little-endian at bytes 4-5; parameterLength is not checked, so a
            // short reply fails on the array access.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_ADC_VALUE)
            {
                this.adcResult = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 4);

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
