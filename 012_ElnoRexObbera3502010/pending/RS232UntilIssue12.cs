// Placeholder, until the first-generation driver issue (12) brings its RS232 class: the one
// member the 2010-family drivers (012 Connection.cs) call, closing the shared port before the
// native library opens it. Delete this file (and its Compile line in Obbera.csproj) then.
namespace Obbera.Base.Communication
{
	public class RS232
	{
		private static readonly RS232 s_instance = new RS232();

		public static RS232 Instance
		{
			get { return s_instance; }
		}

		public void Close()
		{
		}
	}
}
