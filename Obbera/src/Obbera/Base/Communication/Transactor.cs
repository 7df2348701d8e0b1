using System;

namespace Obbera.Base.Communication
{
	/// <summary>
	/// The common part of the links that carry a request's bytes to an instrument and read its
	/// answer from a byte stream (FTDIUSB, RS232, IrDA): the timeouts and the reading of the
	/// answer.
	/// </summary>
	public abstract class Transactor : ITransactor
	{
		private int m_iInitialTimeout = 1000;
		private int m_iReceiveTimeout = 100;

		public int InitialTimeout
		{
			get { return m_iInitialTimeout; }
			set { m_iInitialTimeout = value; }
		}

		public int ReceiveTimeout
		{
			get { return m_iReceiveTimeout; }
			set { m_iReceiveTimeout = value; }
		}

		public abstract byte[] Transact(byte[] bytesToSend);

		/// <summary>
		/// Reads an answer through read (which fills the buffer with what has arrived and returns
		/// the count, 0 if nothing has, -1 if the link failed): waits up to InitialTimeout ms for
		/// its first byte, then reads on until the frames are complete or no byte came for
		/// ReceiveTimeout ms. Null if nothing came.
		/// </summary>
		protected byte[] ReadAnswer(Func<byte[], int> read)
		{
			byte[] buffer = new byte[65536];
			byte[] byPart = new byte[4096];
			int iCount = 0;
			DateTime timeLimit = DateTime.Now.AddMilliseconds(m_iInitialTimeout);
			while (DateTime.Now <= timeLimit && !ObberaProtokoll.IsComplete(buffer, iCount) && iCount < buffer.Length)
			{
				int iRead = read(byPart);
				if (iRead < 0)
					return null;
				if (iRead == 0)
				{
					System.Threading.Thread.Sleep(1);
					continue;
				}
				iRead = Math.Min(iRead, buffer.Length - iCount);
				Array.Copy(byPart, 0, buffer, iCount, iRead);
				iCount += iRead;
				timeLimit = DateTime.Now.AddMilliseconds(m_iReceiveTimeout);
			}
			if (iCount == 0)
				return null;
			byte[] byReply = new byte[iCount];
			Array.Copy(buffer, byReply, iCount);
			return byReply;
		}
	}
}
