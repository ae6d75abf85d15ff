using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Reads one converter channel of the device, picked by AdcSources, as a raw 16-bit value.
    /// </summary>
    public class CommandMeltafenMonReadADCNBV : CommandMeltafenMon
    {
        #region BV2 AdC data

        /// <summary> AD-Converter source in BV2 </summary>
        public enum AdcSources
        {
            /// <summary> Service Power source </summary>
            AD_CON_VBATT = 1,
            /// <summary> First temperature sensor </summary>         // AD_CON_SERVPW 
            AD_CON_TEMP1 = 2,
            /// <summary> Second temperature sensor </summary>        // ADC_SERV_VBATTI 
            AD_CON_TEMP2 = 3,
            /// <summary> Magnetic field X axis </summary>            // AD_CON_TEMP1
            AD_CON_MAG_X = 4,
            /// <summary> Magnetic field Y axis </summary>            // AD_CON_TEMP2
            AD_CON_MAG_Y = 5,
            /// <summary> Transmission power level (current) </summary>    // AD_CON_MAGX
            AD_CON_TX_LEVEL = 7,

            /// <summary> DUT current (BH2) </summary>                // AD_CON_MAGY
            AD_CON_DUT_CURRENT = 4,
            /// <summary> Hardware version (BH2) </summary>            // ADC_BEACON_DUT_I
            AD_CON_HW_INDEX = 5,
            /// <summary> DUT voltage (BH2) </summary>                 // AD_CON_TX_LEVEL3
            AD_CON_DUT_VOLTAGE = 7,

            /// <summary> Read field strength level </summary>
            AD_CON_AMB_BRIGHT = 6
        }

        #endregion

        private AdcSources adcSource;

        private UInt16 adcResult;
        public UInt16 AdcResult
        {
            get { return this.adcResult; }
        }

        public CommandMeltafenMonReadADCNBV(uint macAdr, AdcSources adcSource)
            : base(macAdr)
        {
            this.adcSource = adcSource;
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[5];

            // The channel number is sent in byte 4 after four zero bytes, so each AdcSources value
            // must fit in one byte.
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

            // A reply with this command code always ends the command; the value is taken
            // little-endian from bytes 4-5.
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
