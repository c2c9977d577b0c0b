// Stand-in for px4uploader (Mission Planner's PX4 firmware uploader, not served here): the PX4 bootloader
// protocol over a serial port — sync, device info, chip erase, multi-byte program, CRC check, reboot.
using System;
using System.IO;
using System.IO.Ports;

namespace px4uploader
{
    public class Uploader
    {
        private const byte INSYNC = 0x12, EOC = 0x20, OK = 0x10, FAILED = 0x11, INVALID = 0x13;
        private const byte GET_SYNC = 0x21, GET_DEVICE = 0x22, CHIP_ERASE = 0x23, PROG_MULTI = 0x27, GET_CRC = 0x29, REBOOT = 0x30;
        private const byte INFO_BL_REV = 1, INFO_BOARD_ID = 2, INFO_BOARD_REV = 3, INFO_FLASH_SIZE = 4;
        private const int PROG_MULTI_MAX = 252;

        public delegate void ProgressEventHandler(double completed, string message);
        public event ProgressEventHandler ProgressEvent;

        private readonly SerialPort _port;
        public bool skipotp;
        public int bl_rev, board_type, board_rev, fw_maxsize;

        public Uploader(string port, int baudrate)
        {
            _port = new SerialPort(port, baudrate) { ReadTimeout = 500, WriteTimeout = 500 };
            _port.Open();
        }

        public void close()
        {
            _port.Close();
        }

        public void identify()
        {
            _port.DiscardInBuffer();
            Send(GET_SYNC, EOC);
            GetSync();
            bl_rev = GetInfo(INFO_BL_REV);
            board_type = GetInfo(INFO_BOARD_ID);
            board_rev = GetInfo(INFO_BOARD_REV);
            fw_maxsize = GetInfo(INFO_FLASH_SIZE);
        }

        public void verifyotp()
        {
            if (!skipotp)
            {
                throw new InvalidOperationException("the board's OTP signature is not checked here");
            }
        }

        /// <summary>Throws when the board already holds this image (its CRC matches)</summary>
        public void currentChecksum(Firmware fw)
        {
            if (bl_rev < 3)
            {
                return;
            }
            if (fw.crc(fw_maxsize) == ReadCrc())
            {
                throw new Exception("the board already has this firmware");
            }
        }

        public void upload(Firmware fw)
        {
            if (fw.board_id != board_type)
            {
                throw new Exception("firmware is for board " + fw.board_id + ", the board is " + board_type);
            }
            if (fw.imagebyte.Length > fw_maxsize)
            {
                throw new Exception("firmware is larger than the board's flash");
            }
            ProgressEvent?.Invoke(0, "Erase");
            Send(CHIP_ERASE, EOC);
            GetSync(20000);
            ProgressEvent?.Invoke(100, "Erase");

            for (int offset = 0; offset < fw.imagebyte.Length; offset += PROG_MULTI_MAX)
            {
                int len = Math.Min(PROG_MULTI_MAX, fw.imagebyte.Length - offset);
                var frame = new byte[len + 3];
                frame[0] = PROG_MULTI;
                frame[1] = (byte)len;
                Buffer.BlockCopy(fw.imagebyte, offset, frame, 2, len);
                frame[len + 2] = EOC;
                _port.Write(frame, 0, frame.Length);
                GetSync();
                ProgressEvent?.Invoke((offset + len) * 100.0 / fw.imagebyte.Length, "Program");
            }

            if (bl_rev >= 3)
            {
                ProgressEvent?.Invoke(0, "verify");
                if (fw.crc(fw_maxsize) != ReadCrc())
                {
                    throw new Exception("CRC of the written firmware does not match");
                }
                ProgressEvent?.Invoke(100, "verify");
            }
            __reboot();
        }

        public void __reboot()
        {
            Send(REBOOT, EOC);
        }

        private uint ReadCrc()
        {
            Send(GET_CRC, EOC);
            uint crc = ReadUInt32(10000);
            GetSync();
            return crc;
        }

        private int GetInfo(byte param)
        {
            Send(GET_DEVICE, param, EOC);
            int value = (int)ReadUInt32(_port.ReadTimeout);
            GetSync();
            return value;
        }

        private void Send(params byte[] bytes)
        {
            _port.Write(bytes, 0, bytes.Length);
        }

        private void GetSync(int timeout = 500)
        {
            byte c = ReadByte(timeout);
            if (c != INSYNC)
            {
                throw new IOException("unexpected 0x" + c.ToString("X2") + " instead of INSYNC");
            }
            c = ReadByte(timeout);
            if (c == INVALID || c == FAILED || c != OK)
            {
                throw new Exception("the bootloader answered 0x" + c.ToString("X2"));
            }
        }

        private uint ReadUInt32(int timeout)
        {
            return (uint)(ReadByte(timeout) | ReadByte(timeout) << 8 | ReadByte(timeout) << 16 | ReadByte(timeout) << 24);
        }

        private byte ReadByte(int timeout)
        {
            _port.ReadTimeout = timeout;
            try
            {
                return (byte)_port.ReadByte();
            }
            catch (TimeoutException ex)
            {
                throw new IOException("no answer from the bootloader", ex);
            }
        }
    }
}
