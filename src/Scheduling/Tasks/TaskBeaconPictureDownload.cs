/*
 * Runs a startup-picture download on one beacon as a chain of device commands, stopping at the
 * first command whose result is not Success and returning that result. ExecuteTask first sets the
 * startup image to Default and returns early when no picture was given. It then calls
 * ExecutePictureDownload, and only after that succeeds does it select Image0. The download joins
 * the picture header and data and sends them as a binary start, a run of numbered data packets,
 * and a finish carrying a CRC16 over every byte sent.
 */
using System;
using System.Windows.Forms;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconPictureDownload : TaskBeacon
    {
        /// <summary>
        /// Maximum payload bytes per data packet; the last packet carries whatever remains.
        /// </summary>
        private const int PacketDataLength = 22;

        private BeaconPicture picture;
        public BeaconPicture Picture { get { return picture; } }


        public TaskBeaconPictureDownload(Beacon target, BeaconPicture picture)
            : base(target)
        {
            this.picture = picture;
            this.Priority = TaskPriorities.Medium;
        }

        protected override Result ExecuteTask()
        {
            Result r;

            // Switch to default startup image
            Result tempResult = Result.None;
            CommandMeltafenMonSetStartupImage cmdDefault = new CommandMeltafenMonSetStartupImage(Target.MacAddr, CommandMeltafenMonSetStartupImage.StartupImages.Default);
            r = ExecuteCommand(cmdDefault);
            if (r != Result.Success)
                return r;

            // Check if new image to download is selected
            if (picture == null) return Result.Success;

            // Execute download of NEW image
            tempResult = ExecutePictureDownload();
            if (tempResult != Result.Success)
                return tempResult;

            // now switch to the NEW Image type
            CommandMeltafenMonSetStartupImage cmd = new CommandMeltafenMonSetStartupImage(Target.MacAddr, CommandMeltafenMonSetStartupImage.StartupImages.Image0);
            // This runs only after a successful download, so the device is switched to Image0
            // only then. A failed switch returns its own result.
            r = ExecuteCommand(cmd);
            if (r != Result.Success)
                return r;

            // in case of this command's success, return the download-command's result
            return tempResult;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(474, "Download startup-picture") + " '" + Target.BeaconID + "' (" + this.ProgressPercent.ToString() + "%)";
        }


        private Result ExecutePictureDownload()
        {
            Result r;

            // The buffer sent to the device is the header followed by the data, so the length
            // announced in the start command and the checksum both cover the header too.
            byte[] imageData = new byte[picture.Header.Length + picture.Data.Length];
            Array.Copy(picture.Header, imageData, picture.Header.Length);
            Array.Copy(picture.Data, 0, imageData, picture.Header.Length, picture.Data.Length);

            CommandBinaryStart cmd_s = new CommandBinaryStart(Target.MacAddr, CommandBinaryStart.ImageTypes.StartupImage, (uint)imageData.Length);
            r = ExecuteCommand(cmd_s, 250, 30);
            if (r != Result.Success)
                return r;

            uint offset = 0;
            byte packetNb = 0;
            CRC16 crc = new CRC16();

            while (offset < imageData.Length)
            {
                // Example: a 50-byte buffer gives packets of 22, 22 and 6 bytes at offsets 0, 22
                // and 44; offset then becomes 66 and the loop ends.
                int n = (int)Math.Min(PacketDataLength, imageData.Length - offset);
                CommandBinaryData cmd_d = new CommandBinaryData(Target.MacAddr, packetNb, imageData, (int)offset, n);
                r = ExecuteCommand(cmd_d);
                if (r != Result.Success)
                    return r;

                crc.Update(imageData, (int)offset, n);
                UpdateProgress((int)offset, imageData.Length);
                offset += PacketDataLength;
                // packetNb is a byte, so after packet 255 it wraps back to 0.
                packetNb++;
            }

            // The CRC was fed in the same chunks and order as the packets, so it covers exactly
            // the bytes that were sent.
            UInt16 checksum = crc.Complete();

            CommandBinaryFinish cmd_f = new CommandBinaryFinish(Target.MacAddr, checksum);
            r = ExecuteCommand(cmd_f);
            if (r != Result.Success)
                return r;

            return Result.Success;
        }
    }
}
