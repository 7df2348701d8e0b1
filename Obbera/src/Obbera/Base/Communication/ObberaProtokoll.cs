using System;
using System.Collections.Generic;
using System.Text;
using ElnoRex;

namespace Obbera.Base.Communication
{
	/// <summary>
	/// The byte protocol of the instruments of the first generation (330/335/340, 312, and the
	/// probe frame that Bluetooth sends). Every message travels in one or more frames:
	///
	///   [0]       0x12, start of a frame
	///   [1..3]    number of this block within the message, 24 bit little-endian (0 = first)
	///   [4]       flags: bit 0 = last block of the message, bit 1 = the blocks follow each other
	///             without acknowledgement
	///   [5]       n, the payload bytes of this block (0..255)
	///   [6..5+n]  payload
	///   [6+n..7+n] CRC-16/MCRF4XX (poly 0x1021 reflected, init 0xFFFF, no final xor) of bytes
	///             [0..5+n], low byte first
	///
	/// so a frame is n + 8 bytes long; "12 00 00 00 01 01 42 EF D3" asks for the ident.
	/// A request's payload is the command (opcode and arguments). A reply's payload starts with a
	/// 4-byte header, [0..1] the instrument's firmware version (16 bit little-endian), [2] the
	/// opcode answered and [3] a status (0: done; else the instrument refused the command),
	/// followed by the data; ExtractData hands back the data. A message longer than 255 bytes
	/// is split into blocks; with UseBlocks (the default) the receiver acknowledges each block
	/// but the last with the 3 bytes "06 80 nn" (nn the low byte of the block number; 0x80 second,
	/// as BTManager tells an acknowledgement from an answer) before the next one is sent;
	/// without it (IrDA, which secures its own link) the blocks follow each other at once.
	/// The bulk reads of the 312 (0xC7, 0xC9) are answered with the bare data, without a frame.
	/// </summary>
	public class ObberaProtokoll
	{
		public const byte FRAME_START		= 0x12;
		public const byte FLAG_LAST			= 0x01;
		public const byte FLAG_NO_ACK		= 0x02;
		public const byte BLOCK_ACK			= 0x06;
		public const byte BLOCK_ACK_MARK	= 0x80;
		public const int HEADER_LENGTH		= 6;
		public const int REPLY_HEADER_LENGTH	= 4;
		public const int MAX_BLOCK			= 255;

		private ITransactor m_transactor;
		private bool m_bUseBlocks = true;

		public event TransceiveEventHandler Transceived;
		public event ElnoRex.ProgressEventHandler Progress;

		public ITransactor Transactor
		{
			get { return m_transactor; }
			set { m_transactor = value; }
		}

		public bool UseBlocks
		{
			get { return m_bUseBlocks; }
			set { m_bUseBlocks = value; }
		}

		/// <summary>
		/// Sends the first iLength bytes of byData as one message and returns the raw bytes of the
		/// answer (all its frames), or null when the instrument does not answer.
		/// </summary>
		public byte[] TransceiveData(byte[] byData, int iLength)
		{
			if (m_transactor == null)
				return null;

			// without acknowledgements all blocks go at once; with them, each waits for its "06 lo hi"
			int iBlocks = Math.Max(1, (iLength + MAX_BLOCK - 1) / MAX_BLOCK);
			byte[] byReply = null;
			List<byte> byFrames = new List<byte>();
			for (int iBlock = 0; iBlock < iBlocks; iBlock++)
			{
				int iOffset = iBlock * MAX_BLOCK;
				byFrames.AddRange(BuildFrame(iBlock, iBlock == iBlocks - 1, byData, iOffset, Math.Min(MAX_BLOCK, iLength - iOffset)));
				if (iBlock == iBlocks - 1)
					byReply = Send(byFrames.ToArray());
				else if (m_bUseBlocks)
				{
					if (!IsAck(Send(byFrames.ToArray()), iBlock))
						return null;
					byFrames.Clear();
				}
				if (iBlocks > 1)
					OnProgress(100 * (iBlock + 1) / iBlocks);
			}
			if (byReply == null)
				return null;

			// the blocks of a long answer, each one asked for by acknowledging the one before
			int iLastFrame = LastFrameOffset(byReply);
			while (m_bUseBlocks && iLastFrame >= 0 && (byReply[iLastFrame + 4] & FLAG_LAST) == 0)
			{
				int iBlock = byReply[iLastFrame + 1] | (byReply[iLastFrame + 2] << 8) | (byReply[iLastFrame + 3] << 16);
				byte[] byNext = Send(new byte[] { BLOCK_ACK, BLOCK_ACK_MARK, (byte)(iBlock & 0xff) });
				if (byNext == null)
					return null;
				byte[] byJoined = new byte[byReply.Length + byNext.Length];
				Array.Copy(byReply, byJoined, byReply.Length);
				Array.Copy(byNext, 0, byJoined, byReply.Length, byNext.Length);
				int iPrevious = byReply.Length;
				byReply = byJoined;
				iLastFrame = LastFrameOffset(byReply);
				if (iLastFrame < iPrevious)
					break;		// no further block came: ExtractData rejects the answer
				if (iLastFrame >= 0 && (byReply[iLastFrame + 4] & FLAG_LAST) != 0)
					OnProgress(100);
			}
			return byReply;
		}

		/// <summary>
		/// The data of an answer: the payloads of its frames joined, without the reply header.
		/// Null if a frame is broken (start byte, length, CRC), the answer is incomplete or the
		/// instrument refused the command.
		/// </summary>
		public byte[] ExtractData(byte[] byRaw)
		{
			if (byRaw == null)
				return null;
			byte[] byPayload = new byte[byRaw.Length];
			int iPayload = 0;
			int iOffset = 0;
			bool bLast = false;
			while (!bLast)
			{
				int iLength = FrameLength(byRaw, iOffset, byRaw.Length - iOffset);
				if (iLength <= 0)
					return null;
				int n = byRaw[iOffset + 5];
				Array.Copy(byRaw, iOffset + HEADER_LENGTH, byPayload, iPayload, n);
				iPayload += n;
				bLast = (byRaw[iOffset + 4] & FLAG_LAST) != 0;
				iOffset += iLength;
			}
			if (iPayload < REPLY_HEADER_LENGTH || byPayload[3] != 0)
				return null;
			byte[] byResult = new byte[iPayload - REPLY_HEADER_LENGTH];
			Array.Copy(byPayload, REPLY_HEADER_LENGTH, byResult, 0, byResult.Length);
			return byResult;
		}

		/// <summary>
		/// True when the bytes received so far are whole frames that end with a last block (or
		/// with a block that waits for its acknowledgement), or a block acknowledgement: a
		/// transport stops reading there without waiting for a pause.
		/// </summary>
		public static bool IsComplete(byte[] buffer, int iCount)
		{
			if (iCount == 3 && buffer[0] == BLOCK_ACK)
				return true;
			int iOffset = 0;
			while (iOffset < iCount)
			{
				int iLength = FrameLength(buffer, iOffset, iCount - iOffset);
				if (iLength <= 0)
					return false;
				byte byFlags = buffer[iOffset + 4];
				iOffset += iLength;
				if ((byFlags & (FLAG_LAST | FLAG_NO_ACK)) != FLAG_NO_ACK)
					return iOffset == iCount;
			}
			return false;
		}

		/// <summary> CRC-16/MCRF4XX of iCount bytes from iOffset. </summary>
		public static ushort Crc(byte[] buffer, int iOffset, int iCount)
		{
			ushort crc = 0xFFFF;
			for (int i = iOffset; i < iOffset + iCount; i++)
			{
				crc ^= buffer[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1);
			}
			return crc;
		}

		/// <summary> One frame with iCount payload bytes of byData from iOffset. </summary>
		public byte[] BuildFrame(int iBlock, bool bLast, byte[] byData, int iOffset, int iCount)
		{
			byte[] frame = new byte[iCount + HEADER_LENGTH + 2];
			frame[0] = FRAME_START;
			frame[1] = (byte)(iBlock & 0xff);
			frame[2] = (byte)((iBlock >> 8) & 0xff);
			frame[3] = (byte)((iBlock >> 16) & 0xff);
			frame[4] = (byte)((bLast ? FLAG_LAST : 0) | (m_bUseBlocks ? 0 : FLAG_NO_ACK));
			frame[5] = (byte)iCount;
			Array.Copy(byData, iOffset, frame, HEADER_LENGTH, iCount);
			ushort crc = Crc(frame, 0, iCount + HEADER_LENGTH);
			frame[iCount + HEADER_LENGTH] = (byte)(crc & 0xff);
			frame[iCount + HEADER_LENGTH + 1] = (byte)(crc >> 8);
			return frame;
		}

		// The length of the valid frame at iOffset, or 0 if there is none in the iCount bytes.
		private static int FrameLength(byte[] buffer, int iOffset, int iCount)
		{
			if (iCount < HEADER_LENGTH + 2 || buffer[iOffset] != FRAME_START)
				return 0;
			int n = buffer[iOffset + 5];
			if (iCount < n + HEADER_LENGTH + 2)
				return 0;
			ushort crc = Crc(buffer, iOffset, n + HEADER_LENGTH);
			if (buffer[iOffset + n + HEADER_LENGTH] != (crc & 0xff) || buffer[iOffset + n + HEADER_LENGTH + 1] != (crc >> 8))
				return 0;
			return n + HEADER_LENGTH + 2;
		}

		// The offset of the last whole frame in the answer, -1 if it holds none.
		private static int LastFrameOffset(byte[] buffer)
		{
			int iOffset = 0, iLast = -1;
			int iLength;
			while ((iLength = FrameLength(buffer, iOffset, buffer.Length - iOffset)) > 0)
			{
				iLast = iOffset;
				iOffset += iLength;
			}
			return iLast;
		}

		private static bool IsAck(byte[] buffer, int iBlock)
		{
			return buffer != null && buffer.Length == 3 && buffer[0] == BLOCK_ACK
				&& buffer[1] == BLOCK_ACK_MARK && buffer[2] == (byte)(iBlock & 0xff);
		}

		private byte[] Send(byte[] frame)
		{
			OnTransceived("> ", frame);
			byte[] byReply = m_transactor.Transact(frame);
			OnTransceived("< ", byReply);
			return byReply;
		}

		private void OnTransceived(string strDirection, byte[] buffer)
		{
			if (Transceived == null)
				return;
			StringBuilder sb = new StringBuilder(strDirection);
			if (buffer == null)
				sb.Append("(none)");
			else
				foreach (byte b in buffer)
					sb.Append(b.ToString("X2")).Append(' ');
			Transceived(this, new TransceiveEventArgs(sb.ToString().TrimEnd()));
		}

		// The part of a message in blocks that has gone (a request) or come (an answer: at its end).
		private void OnProgress(int iPercent)
		{
			if (Progress != null)
				Progress(this, new ProgressEventArgs(iPercent));
		}
	}
}
