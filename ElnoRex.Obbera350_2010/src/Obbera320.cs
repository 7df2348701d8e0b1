using System;
using System.Diagnostics.CodeAnalysis;
namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// class for the obbera320.
    /// </summary>
    public class Obbera320 : ElnoRex.Obbera350_2010.Obbera330_2010
    {
        #region Constructors
        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="connection330"></param>
        /// <param name="bLogCommunication"></param>
        /// <param name="iSerialNumber"></param>
        public Obbera320(
            ElnoRex.Obbera330General.Obbera330Connection connection330,
            Boolean bLogCommunication,
            Int32 iSerialNumber)
            : base(connection330, bLogCommunication, iSerialNumber)
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns the devices name
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "ElnoRex.Obbera350_2010.Obbera320.ReturnNameOfDevice")]
        public override string Name
        {
            get
            {
                return "obbera 320";
            }
        }
        /// <summary>
        /// Return device type instrument.
        /// </summary>
        /// <returns>DeviceType of instrument</returns>
        public override DeviceType DeviceType
        {
            get
            {
                return DeviceType.Obbera320;
            }
        }
        /// <summary>
        /// Gets a bool value indicating whether the O2 ref value defined 
        /// in Fuel data is used in calc afterburn values.
        /// </summary>
        public override bool UsesGlobalO2RefValue
        {
            get
            {
                // The O2 reference from the fuel data is used only when a US fuel is present.
                return this.HasUsFuel();
            }
        }
        /// <summary>
        /// Gets the Order number of the device.
        /// </summary>
        public override string OrderNumber
        {
            get
            {
                return "0632 3220";
            }
        }
        /// <summary>
        /// Gets the ID of the instrument.
        /// </summary>
        public override string InstrumentID
        {
            get
            {
                // This model reports no instrument id.
                return string.Empty;
            }
        }
        #endregion
    }
}
