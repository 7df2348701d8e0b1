namespace DalmeRex
{
  /// <summary>
  /// The connection setting of a 2010-family instrument: its kind (USB by default).
  /// </summary>
  public class Obbera350Connection
  {
    private Obbera350ConnectionType m_type = Obbera350ConnectionType.Usb;

    public Obbera350Connection()
    {
    }

    public Obbera350Connection(Obbera350ConnectionType type)
    {
      m_type = type;
    }

    public Obbera350ConnectionType Type
    {
      get { return m_type; }
      set { m_type = value; }
    }
  }
}
