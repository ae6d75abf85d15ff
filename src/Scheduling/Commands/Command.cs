/*
 * Base class for a request/reply exchange with a device. Execute calls the subclass's Send and
 * then waits, either until a protocol callback says the reply is complete or until the timeout
 * budget runs out. During each attempt, the three private handlers are subscribed to the
 * MeltafenMon, dongle-command and LLC protocol singletons. Each handler passes the message to a
 * virtual Receive method; when that method returns true, the handler copies commandResult into
 * receivedResult and signals the event Execute polls. Only timeouts are retried, and
 * CommandStarted fires once before all attempts.
 */
using System;
using System.Threading;
using System.Reflection;
using TaldaLia.FTDI;
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Scheduling.Tasks;

using log4net;

namespace TaldaLia.Scheduling.Commands
{
    public abstract class Command : ICommand
    {
        /// <summary>
        /// Bit flags. NoResponse makes Execute report Success as soon as Send succeeds, without
        /// waiting for any reply.
        /// </summary>
        [Flags]
        protected enum Options
        {
            None = 0,
            NoResponse = (1 << 0)
        }

        /// <summary>
        /// Address used to filter MeltafenMon and LLC messages; UInt32.MaxValue accepts messages
        /// from any address. Dongle-command messages are not filtered by it.
        /// </summary>
        public uint MacAddr
        {
            private set;
            get;
        }

        protected Result commandResult;
        public Result CommandResult
        {
            get { return commandResult; }
        }

        private Result receivedResult;
        /// <summary>
        /// Remaining wait budget of the current attempt. It is reloaded from the Execute argument
        /// at the start of each attempt.
        /// </summary>
        private int timeout;
        private int retryCount;
        /// <summary>
        /// Signalled by the handlers when a reply completes the command; Execute polls it in 50 ms
        /// slices.
        /// </summary>
        private readonly AutoResetEvent commandCompleteEvent;
        /// <summary>
        /// These delegates are built once in the constructor, so the same instances are added to
        /// and removed from the protocol events on every attempt.
        /// </summary>
        private readonly MeltafenMonProtocol.ReceiveMeltafenMonCommandDelegate receiveMeltafenMonCommandEvent;
        private readonly DongleCommandProtocol.ReceiveDcCommandDelegate receiveDcCommandEvent;
        private readonly LlcProtocol.ReceiveLlcEventDelegate receiveLlcEvent;
        private LlcProtocol llcInstance;
        private FtdiDriver ftdiInstance;

        private event EventHandler<CommandStartedEventArgs> commandStarted;
        public event EventHandler<CommandStartedEventArgs> CommandStarted
        {
            add { commandStarted += value; }
            remove { commandStarted -= value; }
        }

        private event EventHandler<CommandCompletedEventArgs> commandCompleted;
        public event EventHandler<CommandCompletedEventArgs> CommandCompleted
        {
            add { commandCompleted += value; }
            remove { commandCompleted -= value; }
        }

        private static readonly ILog log = LogManager.GetLogger
            (MethodBase.GetCurrentMethod().DeclaringType);

        protected int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        protected int RetryCount
        {
            get { return retryCount; }
            set { retryCount = value; }
        }

        protected Options Option
        {
            set;
            get;
        }

        public LlcProtocol LlcInstance
        {
            set { llcInstance = value; }
            get { return llcInstance; }
        }

        public FtdiDriver FtdiInstance
        {
            set { ftdiInstance = value; }
            get { return ftdiInstance; }
        }

        protected Command(uint macAddr)
            : this(macAddr, Options.None)
        {
        }

        protected Command(uint macAddr, Options option)
        {
            MacAddr = macAddr;
            Option = option;

            commandCompleteEvent = new AutoResetEvent(false);
            receiveMeltafenMonCommandEvent = ReceiveMeltafenMonCommandHandler;
            receiveDcCommandEvent = ReceiveDcCommandHandler;
            receiveLlcEvent = ReceiveLlcHandler;

            LlcInstance = LlcProtocol.Instance();
            FtdiInstance = FtdiDriver.Instance();
        }

        /// <summary>
        /// Returns the result of the last attempt. A new attempt starts only after ErrorTimeout, so
        /// retryCount 2 allows up to three attempts. Any other failure, or Success, ends the loop
        /// at once.
        /// </summary>
        public Result Execute(int timeout, int retryCount)
        {
            Result result = Result.None;
            int currentRetryCount = 0;

            this.retryCount = retryCount;
            if (commandStarted != null)
            {
                commandStarted(this, new CommandStartedEventArgs());
            }

            do
            {
                // Clears a signal left over from a reply that arrived after the previous attempt
                // had already timed out.
                commandCompleteEvent.Reset();

                if (currentRetryCount == 0)
                {
                    log.DebugFormat("Command '{0}' start", this);
                }
                else
                {
                    log.DebugFormat("Command '{0}' start (Retry {1})",
                                    this, currentRetryCount);
                }

                this.timeout = timeout;
                result = Result.None;
                receivedResult = Result.None;

                // Handlers are subscribed before Send, so a fast reply cannot arrive before anyone
                // is listening. Both LLC events go to the same handler.
                MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent += receiveMeltafenMonCommandEvent;
                DongleCommandProtocol.Instance().ReceiveDcCommandEvent += receiveDcCommandEvent;
                LlcProtocol.Instance().ReceiveLlcEvent += receiveLlcEvent;
                LlcProtocol.Instance().ReceiveLlcEventTester += receiveLlcEvent;

                // A failed send, such as ErrorClosed from the helpers below, becomes the attempt's
                // result without any waiting.
                Result sendResult = Send();
                if (sendResult != Result.Success)
                {
                    result = sendResult;
                }
                else if ((Option & Options.NoResponse) == 0)
                {
                    while (receivedResult == Result.None)
                    {
                        if (!commandCompleteEvent.WaitOne(50, false))
                        {
                            // Each 50 ms wait without a signal costs 60 of the budget. With
                            // timeout 1000, 40 remains after 16 empty waits; the 17th leaves -20
                            // and ends the attempt with ErrorTimeout.
                            this.timeout -= 60;
                            if (this.timeout < 0)
                            {
                                receivedResult = Result.ErrorTimeout;
                            }
                        }
                    }

                    if (receivedResult != Result.None)
                    {
                        result = receivedResult;
                    }
                }
                else
                {
                    result = Result.Success;
                }

                // Handlers are unsubscribed after every attempt, whatever its outcome, so late
                // replies no longer reach this command's handlers.
                MeltafenMonProtocol.Instance().ReceiveMeltafenMonCommandEvent -= receiveMeltafenMonCommandEvent;
                DongleCommandProtocol.Instance().ReceiveDcCommandEvent -= receiveDcCommandEvent;
                LlcProtocol.Instance().ReceiveLlcEvent -= receiveLlcEvent;
                LlcProtocol.Instance().ReceiveLlcEventTester -= receiveLlcEvent;

                if (result == Result.Success)
                {
                    log.DebugFormat("Command '{0}' succeeded", this);
                }
                else
                {
                    log.DebugFormat("Command '{0}' failed ({1})", this, result);
                }

                currentRetryCount++;
            } while ((result == Result.ErrorTimeout) && (currentRetryCount <= this.retryCount));

            if (commandCompleted != null)
            {
                commandCompleted(this, new CommandCompletedEventArgs(result));
            }

            return result;
        }

        /// <summary>
        /// Sends the request. It must return Success for Execute to start waiting; any other value
        /// is returned as the attempt's result.
        /// </summary>
        protected abstract Result Send();

        /// <summary>
        /// Sends through the stored LlcInstance and FtdiInstance; a false return from the protocol
        /// is reported as ErrorClosed.
        /// </summary>
        protected Result SendLlc(uint macAdr, LlcProtocol.LlcMessageTypes messageType, byte[] upperLayerData, byte upperLayerDataLength)
        {
            if (!LlcInstance.Send(FtdiInstance, macAdr, messageType, upperLayerData, upperLayerDataLength, false))
            {
                return Result.ErrorClosed;
            }

            return Result.Success;
        }

        /// <summary>
        /// Unlike SendLlc, this uses the protocol and driver singletons directly, so changing
        /// FtdiInstance does not affect this path. A false return becomes ErrorClosed.
        /// </summary>
        protected Result SendMeltafenMon(uint macAdr, MeltafenMonProtocol.NBVMON_COMMAND command, byte[] data)
        {
            if (!MeltafenMonProtocol.Instance().Send(FtdiDriver.Instance(), macAdr, command, data))
            {
                return Result.ErrorClosed;
            }

            return Result.Success;
        }

        protected Result SendDongleCommand(DongleCommandProtocol.DC_COMMAND command, byte[] data, byte data_len)
        {
            if (!DongleCommandProtocol.Instance().Send(FtdiDriver.Instance(), command, data, data_len))
            {
                return Result.ErrorClosed;
            }

            return Result.Success;
        }

        /// <summary>
        /// Default for messages a subclass does not handle: returning false leaves Execute waiting.
        /// Overrides return true only after setting commandResult.
        /// </summary>
        public virtual bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            return false;
        }

        public virtual bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            return false;
        }

        public virtual bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            return false;
        }

        private void ReceiveMeltafenMonCommandHandler(uint timeStamp, uint macAddr, MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            lock (this)
            {
                // Passes the message on when its address equals MacAddr, or when MacAddr is
                // UInt32.MaxValue.
                if ((MacAddr != UInt32.MaxValue && MacAddr == macAddr) || (MacAddr == UInt32.MaxValue))
                {
                    if (ReceiveMeltafenMonCommand(meltafenMonCommand, parameter, parameterLength))
                    {
                        receivedResult = commandResult;
                        commandCompleteEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// No address check here: any dongle-command message reaching this command is offered to
        /// ReceiveDcCommand.
        /// </summary>
        private void ReceiveDcCommandHandler(uint timeStamp, DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            lock (this)
            {
                if (ReceiveDcCommand(dcCommand, parameter, parameterLength))
                {
                    receivedResult = commandResult;
                    commandCompleteEvent.Set();
                }
            }
        }

        private void ReceiveLlcHandler(uint timeStamp, uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            lock (this)
            {
                if ((MacAddr != UInt32.MaxValue && MacAddr == macAddr) || (MacAddr == UInt32.MaxValue))
                {
                    if (ReceiveLlcPacket(macAddr, messageType, data, offset, length))
                    {
                        receivedResult = commandResult;
                        commandCompleteEvent.Set();
                    }
                }
            }
        }
    }
}
