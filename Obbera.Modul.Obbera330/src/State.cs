/*
 * Declares the internal State enumeration, with six values from Off to Charging, for this module's
 * namespace.
 */
using System.Windows.Forms;
using System.Drawing.Printing;

using Infragistics.Win.UltraWinTabControl;
using Obbera.Base;
using Obbera.UI.Controls;
using System.Resources;
using DalmeRex;
using ElnoRex.Obbera330General;
using ElnoRex.Obbera330Factory;
using Obbera.UI;
using Infragistics.Win;

namespace Obbera.Modul.Obbera330
{
	enum State { Off, PowerDown, InvalidState, Active, NotSupported, Charging };

}
