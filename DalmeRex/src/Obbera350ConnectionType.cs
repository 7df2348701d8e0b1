namespace DalmeRex
{
  /// <summary>
  /// How the program reaches a 2010-family instrument (350 control unit and boxes, 330-2010,
  /// 320, 300-2018, 324). The drivers spell some kinds in several ways; the spellings of one kind
  /// share its value.
  /// </summary>
  public enum Obbera350ConnectionType
  {
    Usb = 0,
    USB = Usb,
    usb = Usb,
    CONNECTION_OBBERA350_USB_BLUETOOTH = Usb,
    Bluetooth = 1,
    bluetooth = Bluetooth,
    SerialPort = 2,
    Serial = SerialPort,
    CanCaseUsb = 3,
    CanCaseXLSingle = 4,
    CanCaseXlUsb = CanCaseXLSingle,
    CanCaseXLNet1Talk = 5,
    CanCaseXLHSCan1 = 6,
    CanCaseXLHSCan2 = 7,
    CanCaseXLLSCan1 = 8,
    CanCaseXLLSCan2 = 9,
    CanLeiterweg = 10,
    CanProtokollwandler = 11,
    CanUsb1 = 12,
    CanUsb2 = 13
  }
}
