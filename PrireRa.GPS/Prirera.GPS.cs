/*
 * Reads a receiver over a serial port on a background thread, splits the incoming bytes into UBX
 * and RTCM frames, and hands checked RTCM frames to callers through IDGPS. SerialPortConnection
 * wraps SerialPort with blocking reads. UBloxM8P's ComThread appends the available bytes to a byte
 * queue, and ParseBuffer dispatches on the first byte of each frame. RTCM frames are rebuilt with
 * their header and length bytes, checked with CRC24Q, and kept in a concurrent queue of at most 20
 * frames, which other threads drain through GetRTCMMessages. Certain UBX NAV and CFG frames set
 * IsCorrectionReady.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.GPS
{
	public interface IDGPS
	{
		bool IsCorrectionReady { get; }
		bool HasRTCMMessages { get; }
		bool Open(string port);
		void Close();
		byte[] GetRTCMMessages();
		void SendMessage(byte[] message);
	}

	/// <summary>
	/// Table-driven 24-bit CRC whose value is stored in the last three bytes of a frame, high byte
	/// first.
	/// </summary>
	internal class CRC24Q
	{
		private static uint crc24q_hash(byte[] data, int len)
		{
			uint crc = 0;
			
			for (int i = 0; i < len; i ++)
			{
				// Shifts the CRC left one byte, keeps 24 bits, and XORs in the table entry picked
				// by the data byte XOR the CRC's top byte; crc stays below 2^24, so the index
				// stays within 0..255.
				crc = ((crc << 8) & 0xFFFFFF) ^ crc24q[data[i] ^ (crc >> 16)];
			}
			crc &= 0XFFFFFF;
			return crc;
		}
		
		static byte LO(uint x)
		{
			return (byte)(x & 0xff);
		}

		static byte MID(uint x)
		{
			return (byte)((x >> 8) & 0xff);
		}
		
		static byte HI(uint x)
		{
			return (byte)((x >> 16) & 0xff);
		}

		/// <summary>
		/// Hashes all but the last three bytes and overwrites those three with the CRC; for a
		/// 10-byte array, bytes 0..6 are hashed and bytes 7, 8, 9 get HI, MID, LO.
		/// </summary>
		public static void crc24q_sign(byte[] data)
		{
			int len = data.Length - 3;
			uint crc = crc24q_hash(data, len);
			data[len] = HI(crc);
			data[len+1] = MID(crc);
			data[len+2] = LO(crc);
		}
		
		/// <summary>
		/// Same layout as crc24q_sign; arrays shorter than three bytes throw when the trailing
		/// bytes are indexed.
		/// </summary>
		public static bool crc24q_check(byte[] data)
		{
			int len = data.Length;
			uint crc = crc24q_hash(data, len-3);
			return data[len-3] == HI(crc) && data[len-2] == MID(crc) && data[len-1] == LO(crc);
		}

		/// <summary>
		/// 256 entries, one for each byte value.
		/// </summary>
		private static uint[] crc24q = {
		  0x000000, 0x864cfb, 0x8ad50d, 0x0c99f6, 0x93e6e1, 0x15aa1a, 0x1933ec, 0x9f7f17,
		  0xa18139, 0x27cdc2, 0x2b5434, 0xad18cf, 0x3267d8, 0xb42b23, 0xb8b2d5, 0x3efe2e,
		  0xc54e89, 0x430272, 0x4f9b84, 0xc9d77f, 0x56a868, 0xd0e493, 0xdc7d65, 0x5a319e,
		  0x64cfb0, 0xe2834b, 0xee1abd, 0x685646, 0xf72951, 0x7165aa, 0x7dfc5c, 0xfbb0a7,
		  0x0cd1e9, 0x8a9d12, 0x8604e4, 0x00481f, 0x9f3708, 0x197bf3, 0x15e205, 0x93aefe,
		  0xad50d0, 0x2b1c2b, 0x2785dd, 0xa1c926, 0x3eb631, 0xb8faca, 0xb4633c, 0x322fc7,
		  0xc99f60, 0x4fd39b, 0x434a6d, 0xc50696, 0x5a7981, 0xdc357a, 0xd0ac8c, 0x56e077,
		  0x681e59, 0xee52a2, 0xe2cb54, 0x6487af, 0xfbf8b8, 0x7db443, 0x712db5, 0xf7614e,
		  0x19a3d2, 0x9fef29, 0x9376df, 0x153a24, 0x8a4533, 0x0c09c8, 0x00903e, 0x86dcc5,
		  0xb822eb, 0x3e6e10, 0x32f7e6, 0xb4bb1d, 0x2bc40a, 0xad88f1, 0xa11107, 0x275dfc,
		  0xdced5b, 0x5aa1a0, 0x563856, 0xd074ad, 0x4f0bba, 0xc94741, 0xc5deb7, 0x43924c,
		  0x7d6c62, 0xfb2099, 0xf7b96f, 0x71f594, 0xee8a83, 0x68c678, 0x645f8e, 0xe21375,
		  0x15723b, 0x933ec0, 0x9fa736, 0x19ebcd, 0x8694da, 0x00d821, 0x0c41d7, 0x8a0d2c,
		  0xb4f302, 0x32bff9, 0x3e260f, 0xb86af4, 0x2715e3, 0xa15918, 0xadc0ee, 0x2b8c15,
		  0xd03cb2, 0x567049, 0x5ae9bf, 0xdca544, 0x43da53, 0xc596a8, 0xc90f5e, 0x4f43a5,
		  0x71bd8b, 0xf7f170, 0xfb6886, 0x7d247d, 0xe25b6a, 0x641791, 0x688e67, 0xeec29c,
		  0x3347a4, 0xb50b5f, 0xb992a9, 0x3fde52, 0xa0a145, 0x26edbe, 0x2a7448, 0xac38b3,
		  0x92c69d, 0x148a66, 0x181390, 0x9e5f6b, 0x01207c, 0x876c87, 0x8bf571, 0x0db98a,
		  0xf6092d, 0x7045d6, 0x7cdc20, 0xfa90db, 0x65efcc, 0xe3a337, 0xef3ac1, 0x69763a,
		  0x578814, 0xd1c4ef, 0xdd5d19, 0x5b11e2, 0xc46ef5, 0x42220e, 0x4ebbf8, 0xc8f703,
		  0x3f964d, 0xb9dab6, 0xb54340, 0x330fbb, 0xac70ac, 0x2a3c57, 0x26a5a1, 0xa0e95a,
		  0x9e1774, 0x185b8f, 0x14c279, 0x928e82, 0x0df195, 0x8bbd6e, 0x872498, 0x016863,
		  0xfad8c4, 0x7c943f, 0x700dc9, 0xf64132, 0x693e25, 0xef72de, 0xe3eb28, 0x65a7d3,
		  0x5b59fd, 0xdd1506, 0xd18cf0, 0x57c00b, 0xc8bf1c, 0x4ef3e7, 0x426a11, 0xc426ea,
		  0x2ae476, 0xaca88d, 0xa0317b, 0x267d80, 0xb90297, 0x3f4e6c, 0x33d79a, 0xb59b61,
		  0x8b654f, 0x0d29b4, 0x01b042, 0x87fcb9, 0x1883ae, 0x9ecf55, 0x9256a3, 0x141a58,
		  0xefaaff, 0x69e604, 0x657ff2, 0xe33309, 0x7c4c1e, 0xfa00e5, 0xf69913, 0x70d5e8,
		  0x4e2bc6, 0xc8673d, 0xc4fecb, 0x42b230, 0xddcd27, 0x5b81dc, 0x57182a, 0xd154d1,
		  0x26359f, 0xa07964, 0xace092, 0x2aac69, 0xb5d37e, 0x339f85, 0x3f0673, 0xb94a88,
		  0x87b4a6, 0x01f85d, 0x0d61ab, 0x8b2d50, 0x145247, 0x921ebc, 0x9e874a, 0x18cbb1,
		  0xe37b16, 0x6537ed, 0x69ae1b, 0xefe2e0, 0x709df7, 0xf6d10c, 0xfa48fa, 0x7c0401,
		  0x42fa2f, 0xc4b6d4, 0xc82f22, 0x4e63d9, 0xd11cce, 0x575035, 0x5bc9c3, 0xdd8538
		};
	}

	/// <summary>
	/// Opens the port as 8 data bits, one stop bit, no parity, with DTR and RTS off, a 40 KiB read
	/// buffer and a 2-second read timeout.
	/// </summary>
	public class SerialPortConnection
	{
		private bool _internalIsOpen = false;
		private SerialPort _port;

		public int Available => _port.BytesToRead;
		public bool IsOpen => _internalIsOpen && _port.IsOpen;
		public string PortName => _port.PortName;
		public string SuggestedId => "SerialPort_" + PortName;
		public string SuggestedName => PortName;

		public SerialPortConnection(string portName, int baudRate = 115200)
		{
			_port = new SerialPort(portName, baudRate)
			{
				PortName = portName,
				DataBits = 8,
				StopBits = StopBits.One,
				Parity = Parity.None,
				BaudRate = baudRate,
				DtrEnable = false,
				RtsEnable = false,
				ReadBufferSize = 1024 * 40,
				ReadTimeout = 2000
			};
		}
		public void Close()
		{
			_internalIsOpen = false;
			_port.Close();
		}

		public void Open()
		{
			_port.Open();
			_internalIsOpen = true;
		}

		public Task OpenAsync()
		{
			return Task.Run(Open);
		}

		/// <summary>
		/// Polls every 10 ms until count bytes are buffered, then reads them; a read exception
		/// closes the port and returns 0, so 0 tells callers the connection is gone.
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			while (Available < count)
			{
				if (!IsOpen)
				{
					return 0;
				}
				Thread.Sleep(10);
			}

			try
			{
				return _port.Read(buffer, offset, count);
			}
			catch (Exception)
			{
				Close();
				return 0;
			}
		}

		/// <summary>
		/// Any write failure closes the port and rethrows as a plain Exception carrying the
		/// original exception's text.
		/// </summary>
		public void Write(byte[] buffer, int offset, int count)
		{
			try
			{
				_port.Write(buffer, offset, count);
			}
			catch (Exception e)
			{
				Close();
				throw new Exception(e.ToString());
			}
		}
	}

	public class UBloxM8P : IDGPS
	{
		private SerialPortConnection serialport;
		private bool isCorrectionReady = false;
		public bool IsCorrectionReady => isCorrectionReady;
		public bool HasRTCMMessages => RTCMMessages.Count > 0;

		/// <summary>
		/// The reader thread is already running when the constructor returns; an open failure
		/// throws instead.
		/// </summary>
		public UBloxM8P(string comport)
		{
			if (!Open(comport))
			{
				throw new Exception("UBlox M8P can't open " + comport);
			}
		}

		private Thread comThread;
		/// <summary>
		/// Sizes the shared read buffer and caps how many bytes one read pulls in.
		/// </summary>
		private static int MAX_READ_BUF_LEN = 102400;
		private static int MAX_MESSAGE_QUEUE_LEN = 20;
		private byte[] buffer = new byte[MAX_READ_BUF_LEN];
		/// <summary>
		/// Bytes not yet parsed; only code running on the reader thread touches it.
		/// </summary>
		private Queue<byte> bufQueue = new Queue<byte>();
		private ConcurrentQueue<byte[]> RTCMMessages = new ConcurrentQueue<byte[]>();

		public void Close()
		{
			if (comThread == null)
			{
				return;
			}

			comThread.Abort();
			comThread.Join();
			if (serialport != null && serialport.IsOpen)
			{
				serialport.Close();
			}
		}

		/// <summary>
		/// Replaces any earlier connection; the reader thread starts only after the port reports
		/// open.
		/// </summary>
		public bool Open(string comport)
		{
			if (comThread != null)
			{
				Close();
			}
			try
			{
				serialport = new SerialPortConnection(comport);
				serialport.Open();
				if (!serialport.IsOpen)
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}

			comThread = new Thread(ComThread);
			comThread.Start();
			return true;
		}

		/// <summary>
		/// Blocks until count bytes arrive and appends them to bufQueue; returns the count read, or
		/// 0 once the port is closed.
		/// </summary>
		private int Read(int count)
		{
			int n = serialport.Read(buffer, 0, count);
			for (int i = 0; i < n; ++i)
			{
				bufQueue.Enqueue(buffer[i]);
			}
			return n;
		}

		private void DequeueBuf(int n)
		{
			for (int i = 0; i < n; i ++)
			{
				bufQueue.Dequeue();
			}
		}
		
		/// <summary>
		/// Runs after the header, class and sub-id are consumed; the next byte must be 40. Then it
		/// reads until 40 bytes are queued, skips 36, and sets IsCorrectionReady only when the byte
		/// stored in len is 1 and the next byte is 0.
		/// </summary>
		private void ParseUBX_NAV_SVIN()
		{
			byte id = bufQueue.Dequeue();
			if (id != 40)
			{
				return;
			}

			byte len = bufQueue.Dequeue();
			while (bufQueue.Count < 40)
			{
				// Not enough data for UBX_NAV_SVIN
				if (Read(40 - bufQueue.Count) <= 0)
				{
					return;
				}
			}
			DequeueBuf(36);
			len = bufQueue.Dequeue();
			byte active = bufQueue.Dequeue();

			isCorrectionReady = (len == 1 && active == 0);
		}
		
		/// <summary>
		/// Only sub-id 0x3B is parsed; for any other sub-id only that byte is consumed, and
		/// ParseBuffer rescans what follows.
		/// </summary>
		private void ParseUBX_NAV()
		{
			byte subid = bufQueue.Dequeue();
			if (subid == (byte) UBloxMessage.MessagePreamble.UBX_NAV_SVIN)
			{
				ParseUBX_NAV_SVIN();
				return;
			}
		}
		
		private void ParseUBX_CFG_MSG()
		{
			// Big-endian, so the value 40 needs bytes 0x00 then 0x28.
			ushort id  = ParseUInt16();
			if (id != 40)
			{
				return;
			}
			
			// Unlike the NAV path, this does not wait for more data: with fewer than 40 bytes
			// queued the rest stays queued to be rescanned.
			if (bufQueue.Count < 40)
			{
				return;
			}
			
			DequeueBuf(36);
			
			byte len = bufQueue.Dequeue();
			byte active = bufQueue.Dequeue();
			
			isCorrectionReady = (len == 1 && active == 0);
		}

		private void ParseUBX_CFG_PRT()
		{
			Console.WriteLine("Parsing UBX_CFG_PRT message.");
			byte typeID = bufQueue.Dequeue();
			if (typeID != 20)
			{
				return;
			}
			
			byte reserved = bufQueue.Dequeue();
			if (bufQueue.Count < 22)
			{
				return;
			}
			
			// Rebuilds class 0x06, id 0x00 and the little-endian length 20 in front of the 20
			// payload bytes and two checksum bytes, so ComputeCRC covers the same bytes the
			// trailing checksum was computed over.
			byte[] msg = new byte[26];
			msg[0] = 0x06;
			msg[1] = 0x00;
			msg[2] = typeID;
			msg[3] = 0x00;
			for (byte i = 4; i < 26; ++i)
			{
				msg[i] = bufQueue.Dequeue();
			}

			UBloxMessage.CheckCRC(msg);
		}

		private void ParseUBX_CFG()
		{
			byte subid = bufQueue.Dequeue();
			switch (subid)
			{
				case (byte) UBloxMessage.MessagePreamble.UBX_CFG_PRT:
					ParseUBX_CFG_PRT();
					break;
				case (byte) UBloxMessage.MessagePreamble.UBX_CFG_MSG:
					ParseUBX_CFG_MSG();
					break;
			}
		}

		/// <summary>
		/// Runs after 0xB5 is consumed; a wrong second byte is dropped and scanning resumes with
		/// the following byte.
		/// </summary>
		private void ParseUBX()
		{
			byte id = bufQueue.Dequeue();
			if (id != (byte) UBloxMessage.MessagePreamble.UBX_Header2)
			{
				return;
			}

			switch (bufQueue.Dequeue())  // Get the MessageClass ID
			{
				case (byte) UBloxMessage.MessagePreamble.UBX_NAV:
					ParseUBX_NAV();
					break;
				case (byte) UBloxMessage.MessagePreamble.UBX_CFG:
					ParseUBX_CFG();
					break;
			}
		}

		/// <summary>
		/// Example: bytes 0x01, 0x2C give 300.
		/// </summary>
		private ushort ParseUInt16()
		{
			byte msb = bufQueue.Dequeue();
			byte lsb = bufQueue.Dequeue();
			return (ushort) ((msb << 8) + lsb);
		}

		private void AddRTCMMessage(byte[] message)
		{
			// Drops the oldest frames until there is room, so at most 20 frames stay queued after
			// the enqueue.
			while (RTCMMessages.Count >= MAX_MESSAGE_QUEUE_LEN)
			{
				RTCMMessages.TryDequeue(out byte[] dummy);
			}
			RTCMMessages.Enqueue(message);
		}

		/// <summary>
		/// The 0xD3 header is already consumed. Example: len 19 gives packetLen 22 and a 25-byte
		/// frame (header, two length bytes, 19 payload bytes, 3 CRC bytes); crc24q_check hashes the
		/// first 22 bytes and compares them with the last 3.
		/// </summary>
		private void ParseRTCM()
		{
			if (bufQueue.Count < 5)
			{
				// There isn't enough data even for the header.
				return;
			}

			// This field has the length of the payload packet
			ushort len = ParseUInt16();
			Console.WriteLine("RTCM packet len: {0}", len);
			
			// The two length bytes are already consumed here, so a rejected frame's remaining
			// bytes are rescanned as possible headers.
			if (len >= 1024)
			{
				return;
			}
			
			int packetLen =  len + 3; // the message has len bytes and further there's 3 bytes CRC
			while (bufQueue.Count < packetLen)
			{
				Read(packetLen - bufQueue.Count);
			}

			byte[] msg = new byte[packetLen + 3]; // adding 3 for len, preamble.
			msg[0] = (byte) UBloxMessage.MessagePreamble.RTCM_Header; // preamble
			msg[1] = (byte) ((len >> 8) & 0xff); // 2 bytes packet length
			msg[2] = (byte) (len & 0xff);
			for (int i = 0; i < packetLen; ++i)
			{
				msg[i + 3] = bufQueue.Dequeue();
			}

			bool valid = CRC24Q.crc24q_check(msg);
			Console.WriteLine("RTCM message CRC is valid: {0}", valid);
			if (valid)
			{
				AddRTCMMessage(msg);
			}
			else
			{
				Console.WriteLine(string.Join(" ", msg.Select(b => string.Format("{0:X}", b))));
			}
		}

		private void ParseBuffer()
		{
			// Each pass pops one byte and only 0xB5 or 0xD3 starts a parse, so stray bytes are
			// skipped until a header lines up; fewer than 16 queued bytes wait for the next read.
			while (bufQueue.Count >= UBloxMessage.MinMessageLen)
			{
				switch(bufQueue.Dequeue())
				{
					case (byte) UBloxMessage.MessagePreamble.UBX_Header1:
						ParseUBX();
						break;
					case (byte) UBloxMessage.MessagePreamble.RTCM_Header:
						ParseRTCM();
						break;
				}
			}	
		}

		/// <summary>
		/// Loops until SerialPort throws InvalidOperationException, which happens once the port is
		/// closed, and then the thread ends.
		/// </summary>
		private void ComThread()
		{
			try
			{
				while (true)
				{
					Thread.Sleep(1);
					if (serialport.Available <= 0)
					{
						continue;
					}

					if (Read(Math.Min(serialport.Available, UBloxM8P.MAX_READ_BUF_LEN)) <= 0)
					{
						continue;
					}
					ParseBuffer();
				}
			}
			catch (System.InvalidOperationException)
			{
				return;
			}
		}

		/// <summary>
		/// Returns one whole frame (header, length, payload, CRC), oldest first, or null when the
		/// queue is empty; a competing consumer can also leave it null.
		/// </summary>
		public byte[] GetRTCMMessages()
		{
			if (RTCMMessages.Count == 0)
			{
				return null;
			}

			byte[] msg = null;
			bool succ;
			do
			{
				succ = RTCMMessages.TryDequeue(out msg);
			} while (!succ && RTCMMessages.Count > 0);
			return msg;
		}

		/// <summary>
		/// Sends raw bytes; a failure closes the port and throws.
		/// </summary>
		public void SendMessage(byte[] buf)
		{
			serialport.Write(buf, 0, buf.Length);
		}
	}

	class UBloxMessage
	{
		public enum MessagePreamble
		{
			UBX_Header1 = 0xB5,
			UBX_Header2 = 0x62,
			UBX_NAV = 0x01,
			UBX_NAV_SVIN = 0x3B,
			UBX_CFG = 0x06,
			UBX_CFG_PRT = 0x00,
			UBX_CFG_MSG = 0x01,
			RTCM_Header = 0xD3
		}
		
		public const int MinMessageLen = 16;
		
		/// <summary>
		/// Fletcher-style checksum over every byte except the last two. Masking only at the end
		/// gives the same result as masking each step, since both sums are taken mod 256. Example:
		/// {1, 2, x, x} gives crc0 1 then 3 and crc1 1 then 4, so {3, 4}.
		/// </summary>
		public static byte[] ComputeCRC(byte[] buf)
		{
			uint crc0 = 0;
			uint crc1 = 0;

			for (int i = 0; i < buf.Length - 2; i++) {
				crc0 += buf[i];
				crc1 += crc0;
			}
			
			crc0 &= 0xFF;
			crc1 &= 0xFF;
			return new byte[] {(byte) crc0, (byte) crc1};
		}

		/// <summary>
		/// Compares the computed pair with the last two bytes in the same order.
		/// </summary>
		public static bool CheckCRC(byte[] buf)
		{
			byte[] crc = ComputeCRC(buf);
			return (crc[0] == buf[buf.Length-2] && crc[1] == buf[buf.Length-1]);
		}
	}
}
