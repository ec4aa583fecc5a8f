using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using Circular_Buffers;

namespace DIGITEL_Controllers
{
    /// <summary>
    /// Each value is the controller's command code, so values must match the device and not be
    /// renumbered.
    /// </summary>
    public enum Commands
    {
        MODEL_NUMBER                        = 0x01,
        VERSION                             = 0x02,
        MASTER_RESET                        = 0X07,
        GET_FULL_STATUS                     = 0x08,
        READ_CURRENT                        = 0X0A,
        READ_PRESSURE                       = 0X0B,
        READ_VOLTAGE                        = 0X0C,
        GET_SUPPLY_STATUS                   = 0X0D,
        SET_PRESSURE_UNITS                  = 0X0E,
        GET_PUMP_SIZE                       = 0X11,
        SET_PUMP_SIZE                       = 0X12,
        GET_CAL_FACTOR                      = 0X1D,
        SET_CAL_FACTOR                      = 0X1E,
        GET_ERRORS                          = 0X21,
        SET_AUTO_RESTART                    = 0X33,
        GET_AUTO_RESTART                    = 0X34,
        START_PUMP                          = 0X37,
        STOP_PUMP                           = 0X38,
        GET_SETPOINT                        = 0X3C,
        SET_SETPOINT                        = 0X3D,
        GET_SET_SW_PROTOCOL                 = 0X41,
        GET_SET_CURRENT_LIMIT               = 0X43,
        LOCK_KEYPAD                         = 0X44,
        UNLOCK_KEYPAD                       = 0X45,
        GET_SET_SERIAL_COMM                 = 0X46,
        GET_SET_ETHERNET_IP                 = 0X47,
        GET_SET_ETHERNET_MASK               = 0X48,
        GET_SET_ETHERNET_GTWY               = 0X49,
        GET_ETHERNET_MAC                    = 0X4A,
        SET_COMM_INTERFACE                  = 0X4B,
        INITIATE_FEA                        = 0X4C,
        GET_FEA_DATA                        = 0X4D,
        /// <summary>
        /// Carries the file-server address text typed into the TFTP form.
        /// </summary>
        GET_SET_TFTP_SRV_ADDR               = 0X4F,
        GET_ANALOG_MODE                     = 0X50,
        SET_ANALOG_MODE                     = 0X51,
        INITIATE_HIPOT                      = 0X52,
        GET_SET_HIPOT_TARGET                = 0X53,
        /// <summary>
        /// Shares 0x51 with SET_ANALOG_MODE, so turning 0x51 back into a name cannot tell the two
        /// apart. Pick the member by controller family.
        /// </summary>
        SPC2_GET_SET_HIPOT_TARGET           = 0X51,
        GET_SET_FOLDBACK_VOLTS              = 0X54,
        GET_SET_FOLDBACK_PRESSURE           = 0X55,
        GET_SET_HV_FOLDBACK                 = 0X56,
        GET_SET_HV_JUMPSTART                = 0X57,
        IS_HV_ON                            = 0X61,
        /// <summary>
        /// Sent with a two-digit hex address string such as "05", taken from the address list 01 to
        /// FF.
        /// </summary>
        SET_SERIAL_ADDRESS                  = 0X62,
        SET_HV_AUTORECOVERY                 = 0X68,
        GET_HV_AUTORECOVERY                 = 0X69,
        SET_FIRMWARE_UPDATE                 = 0X8F,
        SET_ARC_DETECT                      = 0X91,
        GET_ARC_DETECT                      = 0X92,
        SET_COMM_MODE                       = 0XD3,
        GET_COMM_MODE                       = 0XD4,
        GET_SET_PUMP_NAME                   = 0xED,
        /// <summary>
        /// Uses 0xFF, separate from MASTER_RESET at 0x07.
        /// </summary>
        MASTER_RESET_LEGACY                 = 0XFF,
    }   //  end of enum Commands

    /// <summary>
    /// Zero means no link is selected, which is also the default value of the enum.
    /// </summary>
    public enum CommInterface
    {
        NoComm      = 0,
        Serial      = 1,
        Ethernet    = 2,
    };

    /// <summary>
    /// Outcome of a queued command packet: sent, still waiting, or discarded.
    /// </summary>
    public enum CmdPktStatus
    {
        Transmitted,
        Pending,
        Dropped,
    };

    /// <summary>
    /// The controller at the far end of the link: queues framed command packets, sends one at a time
    /// and takes the answers to them.
    /// </summary>
    public class SPC_Controller
    {
        /// <summary>
        /// How long the answer to a sent packet is awaited before the next packet may go.
        /// </summary>
        private   const double  ANSWER_TIMEOUT_S = 1.0;

        public    SerialPort    Port { get; }

        /// <summary>
        /// Two-digit hex address that queued packets go to.
        /// </summary>
        public    string        SerialAddr { get; set; }

        public    CommInterface Interface { get; set; }

        /// <summary>
        /// TFTP server address that the controller last reported; empty while none is known.
        /// </summary>
        public    string        TFTP_Srv_Addr { get; private set; }

        private   CircularStringBuffer _txBuffer;

        private   CircularByteBuffer   _rxBuffer;

        /// <summary>
        /// Characters of the answer taken so far, until its carriage return arrives.
        /// </summary>
        private   StringBuilder _rxAnswer;

        /// <summary>
        /// The sent packet whose answer is awaited, or null.
        /// </summary>
        private   string        _awaitedPacket;

        private   DateTime      _answerDeadline;

        public    SPC_Controller()        //   constructor
        {
                 Port = new SerialPort();
                 SerialAddr = "05";
                 Interface = CommInterface.NoComm;
                 TFTP_Srv_Addr = "";
                 _txBuffer = new CircularStringBuffer();
                 _rxBuffer = new CircularByteBuffer();
                 _rxAnswer = new StringBuilder();
        }   //   end of constructor

        /// <summary>
        /// Sum of the character codes modulo 256, as two upper-case hex digits.
        /// </summary>
        private   static string Checksum(string text)
        {
            int sum = 0;
            foreach (char c in text)
                sum += c;
            return (sum % 256).ToString("X2");
        }

        /// <summary>
        /// Frames the command as "~ AA CC DATA CS\r", addressed to SerialAddr, and queues it.
        /// </summary>
        public    void QueueCommand(Commands command, string data)
        {
            string packet = " " + SerialAddr + " " + ((int) command).ToString("X2") + " " + (data.Length > 0 ? data + " " : "");
            _txBuffer.StoreElement("~" + packet + Checksum(packet) + "\r");
        }

        /// <summary>
        /// Handles the next queued packet and returns its outcome, or null when none is queued;
        /// packet is the one taken from the queue, or null while it stays there.
        /// </summary>
        public    CmdPktStatus? TransmitPacket(out string packet)
        {
            packet = null;
            if (_txBuffer.BufferIsProcessed())
                return null;
            if (Interface == CommInterface.NoComm)
            {
                packet = _txBuffer.GetElement();
                return CmdPktStatus.Dropped;
            }
            if (_awaitedPacket != null && DateTime.Now < _answerDeadline)
                return CmdPktStatus.Pending;
            packet = _txBuffer.GetElement();
            Port.Write(packet);
            _awaitedPacket = packet;
            _answerDeadline = DateTime.Now.AddSeconds(ANSWER_TIMEOUT_S);
            return CmdPktStatus.Transmitted;
        }

        /// <summary>
        /// Moves the bytes waiting at the port through the receive buffer and returns each answer
        /// completed by its carriage return, without it.
        /// </summary>
        public    List<string> ReceivePackets()
        {
            List<string> answers = new List<string>();
            if (Interface == CommInterface.NoComm)
                return answers;
            // At most 255 bytes a call, so that the buffer's head never laps its tail.
            for (int count = Math.Min(Port.BytesToRead, 255); count > 0; count--)
                _rxBuffer.StoreElement((byte) Port.ReadByte());
            while (!_rxBuffer.BufferIsProcessed())
            {
                char c = (char) _rxBuffer.GetElement();
                if (c != '\r')
                {
                    _rxAnswer.Append(c);
                    continue;
                }
                string answer = _rxAnswer.ToString();
                _rxAnswer.Clear();
                TakeAnswer(answer);
                answers.Add(answer);
            }
            return answers;
        }

        /// <summary>
        /// Ends the wait; an "AA OK 00 DATA CS" answer to a TFTP address packet makes DATA the known
        /// TFTP server address, and to a SET_SERIAL_ADDRESS packet makes the address sent the new
        /// SerialAddr.
        /// </summary>
        private   void TakeAnswer(string answer)
        {
            string[] fields = answer.Split(' ');
            if (_awaitedPacket != null && fields.Length > 3 && fields[1] == "OK")
            {
                string[] sent = _awaitedPacket.Split(' ');
                switch ((Commands) Convert.ToInt32(sent[2], 16))
                {
                    case Commands.GET_SET_TFTP_SRV_ADDR:
                        TFTP_Srv_Addr = string.Join(" ", fields, 3, fields.Length - 4);
                        break;
                    case Commands.SET_SERIAL_ADDRESS:
                        SerialAddr = sent[3];
                        break;
                }
            }
            _awaitedPacket = null;
        }

    }   // end of class SPC_Controller
}
