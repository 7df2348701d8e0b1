namespace Obbera.Base.Communication
{
	/// <summary>
	/// A link to an instrument that sends one request and hands back the bytes that come back
	/// (FTDIUSB, RS232, IrDA, Bluetooth). InitialTimeout is how long (ms) the first byte of an
	/// answer is waited for, ReceiveTimeout how long a pause inside an answer may last.
	/// Transact returns null when nothing came back.
	/// </summary>
	public interface ITransactor
	{
		int InitialTimeout { get; set; }

		int ReceiveTimeout { get; set; }

		byte[] Transact(byte[] bytesToSend);
	}
}
