/*
 * Each call checks the line index and the device type, then works under a lock on the shared
 * device. Under the lock it checks the connection, sets a driver timeout, reads or writes the
 * text, and resets the timeout to 0. The driver result is passed to Helper2010.HandleError only
 * after that reset, so the timeout is cleared whether the call failed or not.
 */
using NValidate.Framework;
using System.Text;
using Obbera.Base;
using Obbera.Base.Log;



namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Reads and writes the four header text lines on printouts. Only the obbera330, obbera324
    /// and obbera300 types are accepted.
    /// </summary>
    class Printer : IPrinter
    {
        private Settings m_settings;

        public Printer(Settings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// The count sets the valid line indexes to 0 through 3.
        /// </summary>
        public int GetPrintTextNumber()
        {
            return 4;
        }

        public void SetPrintText(int iLine, string strText)
        {
            // An index of 4 or -1 fails here before any device access.
            Demand.That(iLine, "iLine").IsInRange(0, GetPrintTextNumber() - 1);
            Demand.That(strText, "strText").IsNotNull();
            Demand.That(strText.Length, "length of strText").IsLessThanOrEqualTo(Constants350.MAX_PRINT_TEXT_LENGTH);
            if(m_settings.DeviceType != DeviceType.obbera330 && m_settings.DeviceType != DeviceType.obbera324 && m_settings.DeviceType != DeviceType.obbera300_first_generation && m_settings.DeviceType != DeviceType.obbera300) m_settings.Device.ThrowError(DeviceError.OperationNotSupported);
            lock(m_settings.Device)
            {   
                m_settings.CheckConnection();
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 5000);
                // The length passed is the text length plus one, so "ABC" is sent with 4.
                int iError = DriverObbera350_2010.OBBERA350SPI_SetLoadPrintText(m_settings.DeviceID, (E_PRINTTEXT)iLine, (uint)(strText.Length+1), strText);
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                Helper2010.HandleError(iError, "SetLoadPrintText", m_settings.Device);
            }
        }
        
        public string GetPrintText(int iLine)
        {
            Demand.That(iLine, "iLine").IsInRange(0, GetPrintTextNumber() - 1);
            if(m_settings.DeviceType != DeviceType.obbera330 && m_settings.DeviceType != DeviceType.obbera324 && m_settings.DeviceType != DeviceType.obbera300_first_generation && m_settings.DeviceType != DeviceType.obbera300) m_settings.Device.ThrowError(DeviceError.OperationNotSupported);
            StringBuilder strTemp = new StringBuilder(256);
            // The size is passed by ref and the driver may update it. The builder's capacity of
            // 256 is passed separately as the buffer limit.
            uint uiTempSize = (uint)(Constants350.MAX_PRINT_TEXT_LENGTH + 1);    
            lock(m_settings.Device)
            {                
                m_settings.CheckConnection();
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 3000);
                int iError = DriverObbera350_2010.OBBERA350SPI_GetLoadPrintText(m_settings.DeviceID, (E_PRINTTEXT)iLine, ref uiTempSize, strTemp, 256);
                DriverObbera350_2010.OBBERA350SPI_SetTimeout(m_settings.DeviceID, 0);
                Helper2010.HandleError(iError, "GetLoadPrintText", m_settings.Device);
            }
            // Returns whatever text the driver placed in the builder.
            return strTemp.ToString();
        }
        
    }
}
