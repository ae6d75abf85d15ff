/*
 * Updates a dongle's firmware as a very-high-priority scheduled task. ExecuteTask sends a command,
 * waits up to 25 s for a USB attach event, reconnects HID and sends the same command again. From
 * that command's reply it stores the per-message code size and the flash start address, and it
 * takes the image size from the firmware header. ExecuteUpgrade then uses these fields to start
 * the upgrade, stream the image in address-prefixed chunks and send a closing command. Because
 * ExecuteUpgrade depends on those fields, it must run after ExecuteTask has set them.
 */
using System.Threading;
using System;
using System.Reflection;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.HID;
using TaldaLia.Scheduling.Commands;
using MultiLang;

using log4net;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleUpdate : TaskDongle
    {
        private BeaconFirmware firmware = null;
        private char codeSizePerMessage; // characters 
        private UInt32 flashStartAddress;
        private UInt32 flashAreaSize; // bytes
        private MeltafenControl meltafenControl = null;
        private UInt32 macAdr = 0;


        private const int updateRetryCount = 5;
        private const int upgradeDataTimeout = 10000; // ms
        private const int upgradeDataRetry = 0;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TaskDongleUpdate(UInt32 macAdr, BeaconFirmware firmware, MeltafenControl meltafenControl)
        {
            Priority = TaskPriorities.VeryHigh;
            this.firmware = firmware;
            this.meltafenControl = meltafenControl;
            this.macAdr = macAdr;
        }

        protected override Result ExecuteTask()
        {
            Result res;

            CommandUC cmd = new CommandUC(macAdr);
            res = ExecuteCommand(cmd, 1000, 0);

            log.Info("Waiting for attach ... (25 s)");
            // The return value of WaitOne is ignored, so the task goes on after a timeout just as
            // it does after an attach.
            meltafenControl.UsbDeviceAttachedEvent.WaitOne(25000);
            log.Info("Attached event received or timeout occured");

            HidWrapper.Instance().Connect();
            Thread.Sleep(3500);

            res = ExecuteCommand(cmd, 1000, 1);
            // A reconnect and one more try happen only when the result is ErrorClosed; any other
            // failure is returned at once.
            if (res != Result.Success && res == Result.ErrorClosed)
            {
                HidWrapper.Instance().Connect();
                res = ExecuteCommand(cmd, 1000, 1);
            }

            if (res != Result.Success)
            {
                return res;
            }

            codeSizePerMessage = cmd.CodeBytesPerMessage;
            flashStartAddress = cmd.FlashAreaStartAddress;
            // The flash area size comes from the firmware header, not from the device reply.
            flashAreaSize = firmware.m_BupHeader.nImageSize_0;

            res = ExecuteUpgrade();

            Thread.Sleep(1000);
            HidWrapper.Instance().Connect();
            Thread.Sleep(1500);

            return res;
        }

        public override string ToString()
        {
            return ml.ml_string(1080, "Updating W-Link Stick");
        }


        private Result ExecuteUpgrade()
        {
            Result res;

            CommandUS cmd = new CommandUS(macAdr, firmware);
            res = ExecuteCommand(cmd, 5000, 0);

            if (res != Result.Success)
            {
                return res;
            }

            UInt32 offsetCounter = 0;
            byte writeCounter = 0;
            byte[] wordToWrite = new byte[4 + codeSizePerMessage]; // 4 byte for adress
            byte[] codePart = new byte[codeSizePerMessage];


            // For example, with 16 bytes per message and a 40-byte image, messages go to start+0,
            // start+16 and start+32, and the last one holds 8 image bytes followed by 8 0xFF
            // bytes. If the size per message is zero, no data is sent.
            while (offsetCounter < flashAreaSize && writeCounter < codeSizePerMessage)
            {
                // The address is written in the host's byte order, which BitConverter defines.
                byte[] byteAdr = BitConverter.GetBytes(flashStartAddress + offsetCounter);

                Array.Copy(byteAdr, wordToWrite, 4);

                for (int i = 0; i < codeSizePerMessage; i++)
                {
                    // Unused bytes of a final short chunk stay 0xFF.
                    codePart[i] = 0xFF;
                }

                while (writeCounter < codeSizePerMessage && offsetCounter < flashAreaSize)
                {
                    codePart[writeCounter] = firmware.FirmwareCodeData[offsetCounter];

                    ++writeCounter;
                    ++offsetCounter;
                }

                // Schreiben
                {
                    Array.Copy(codePart, 0, wordToWrite, 4, codeSizePerMessage);

                    // This reset is what lets the outer loop go on to the next chunk.
                    writeCounter = 0;

                    CommandUD cmdUD = new CommandUD(macAdr, wordToWrite);
                    // Data messages are sent with SendCommand directly, so res is not set for each
                    // chunk.
                    cmdUD.SendCommand();
                }
            }

            {
                CommandUE cmdUE = new CommandUE(macAdr);
                // The result of this closing command is what ExecuteUpgrade returns, whatever the
                // following wait yields.
                res = ExecuteCommand(cmdUE, 200, 10);
                log.Info("Waiting for attach ... (10 s)");
                meltafenControl.UsbDeviceAttachedEvent.WaitOne(upgradeDataTimeout);
                log.Info("Attached event received or timeout occured");
            }

            return res;
        }
    }
}
