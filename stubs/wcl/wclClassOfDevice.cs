// Stand-in for the wcl Bluetooth library (not served): the kinds of device a class of device
// (COD) decodes to.
namespace wcl
{
	public enum wclClassOfDevice
	{
		wclUncategorized,
		wclComputer,
		wclLaptop,
		wclPhone,
		wclSmartphone
	}
}
