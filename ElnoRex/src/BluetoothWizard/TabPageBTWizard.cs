using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using wcl;
using Infragistics.Win.UltraWinTabControl;
using Obbera.UI.Controls;

namespace ElnoRex.BluetoothWizard
{
    /// <summary>
    /// Base class for all tab pages
    /// </summary>
    internal abstract class TabPageBTWizard: UltraTab
    {
        /// <summary>
        /// Delegate definiton of changing the wizard state
        /// </summary>
        public delegate void BTStateEventHandler(object sender, BTStateEventArgs stateEvent);

        /// <summary>
        /// handes the StateChanged event
        /// </summary>
        public event BTStateEventHandler StateChanged;

        /// <summary>
        /// Delegate definiton of changing the device
        /// </summary>
        public delegate void BTDeviceEventHandler(object sender, BTDeviceEventArgs deviceEvent);

        /// <summary>
        /// handles the DeviceChanged event
        /// </summary>
        public event BTDeviceEventHandler DeviceChanged;

        /// <summary>
        /// Init this tab
        /// </summary>
        /// <param name="listView">Obbera Bluetooth Device list</param>
        /// <param name="infoBox">Obbera Bluetooth infobox</param>
        /// <param name="progressBar">Progress bar</param>
        public abstract void Init(
            ListView listView,
            TInfoBox infoBox,
            ProgressBar progressBar,
            TButtonX buttonRefresh);

        /// <summary>
        /// Initializesall device images in this tab
        /// </summary>
        protected ImageList InitDeviceImages()
        {
            // Each image index is taken from Images.Count just before the Add, so an index always
            // matches its bitmap's position in this list.
            ImageList imageList = new ImageList();
            imageList.ImageSize = new Size(32, 32);
            imageList.ColorDepth = ColorDepth.Depth24Bit;

            // The top-left pixel is taken as the background colour and made transparent, so each
            // bitmap needs a plain background in that corner.
            Bitmap bitmap = (Bitmap)m_rm.GetObject("Image.Bluetooth32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            // The unknown-device icon is added first and so always gets index 0.
            m_imageUnknown = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            // Moving, removing or inserting a block shifts every later index; the fields stay
            // correct only because each is read from Count at the time of its own Add.
            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera308.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera308 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera324.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera324 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera327.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera327 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            
            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera320.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera320 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera330.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera330 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera335.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera335 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera340.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera340 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera350_2010_CU.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera350_2010_CU = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera350_2010_MB.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera350_2010_MB = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera350.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera350 = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Obbera0554.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageObbera0554 = imageList.Images.Count;
            imageList.Images.Add(bitmap);


            // Generic device icons follow the instrument icons; they rely on the same Count-based
            // indexing.
            bitmap = (Bitmap)m_rm.GetObject("Image.Smartphone32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageSmartphone = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Handy32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageHandy = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Laptop32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageLaptop = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            bitmap = (Bitmap)m_rm.GetObject("Image.Computer32.Bitmap");
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            m_imageComputer = imageList.Images.Count;
            imageList.Images.Add(bitmap);

            // Each call builds a new list and reassigns all index fields, so they always describe
            // the most recently built list.
            return imageList;
        }

        /// <summary>
        /// set the WCL API
        /// </summary>
        public wclAPI wclAPI
        {
          set { m_wclAPI = value; }
          get { return m_wclAPI; }
        }

        /// <summary>
        /// Gets called by BTWizard on a timer event
        /// </summary>
        public virtual void OnTimer()
        {

        }

        /// <summary>
        /// get and set the current searched device
        /// </summary>
        public virtual BTDevice ActualDevice
        {
            get
            {
                // Returns whatever was last assigned; it can be null until a device is set.
                return m_btDevice;
            }
            set
            {
                m_btDevice = value;
            }
        }

        /// <summary>
        /// Tells the BTWizard that the state has changed
        /// </summary>
        protected virtual void OnStateChanged(bool bContinue, 
            BTState state, 
            uint uiAddress)
        {
            // The null check skips raising the event when no handler is attached.
            if (StateChanged != null)
            {
                // bContinue is passed as the Enabled value of the event arguments.
                StateChanged(this,
                    new BTStateEventArgs(bContinue,
                    state,
                    uiAddress));
            }
        }

        /// <summary>
        /// Tells the BTWizard that a new device was selected
        /// </summary>
        protected virtual void OnDeviceChanged(BTDevice btDevice)
        {
            // Only raised when a handler is attached, as with StateChanged.
            if (DeviceChanged != null)
            {
                DeviceChanged(this,
                    new BTDeviceEventArgs(btDevice));
            }
        }

        /// <summary>
        /// TabPageBTWizard can be inherited
        /// </summary>
        protected TabPageBTWizard()
            : base()
        {
        }

        /// <summary>
        /// clear bluetooth information about a connection timeout or other disasters
        /// </summary>
        public virtual void ClearBTInfo()
        {

        }


        /// <summary>
        /// Dipose the tab
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Gets the RadioName
        /// </summary>
        /// <param name="radio"></param>
        /// <returns></returns>
        public string GetRadioName(wclBluetoothRadio radio)
        {
            // A marker text is kept when GetName fails, so a failed lookup shows up in the log
            // rather than as an empty name.
            string radioName = "ZZundefinedZZ";
            // The error code is only logged; the caller always gets a string back.
            int iErrorRadio = radio.GetName(ref radioName);
            if (iErrorRadio != wclErrors.WCL_E_SUCCESS)
            {
                Obbera.Base.Log.TextLogger.LogError("GetRadioName failed with " + wclErrors.wclGetErrorMessage(iErrorRadio));
            }
            return radioName;
        }


        /// <summary>
        /// Resource manager for Localize and pictures
        /// </summary>
        protected ResourceManager m_rm;
        /// <summary>
        /// WCL API object
        /// </summary>
        protected wcl.wclAPI m_wclAPI;

        /// <summary>
        /// Found device
        /// </summary>
        private BTDevice m_btDevice;

        /// <summary>
        /// Image ID for "unknown" devices
        /// </summary>
        protected Int32 m_imageUnknown;


        /// <summary>
        /// Image ID for Obbera devices
        /// </summary>
        protected Int32 m_imageObbera;

        /// <summary>
        /// Image ID for Obbera 308 devices
        /// </summary>
        protected Int32 m_imageObbera308;

        /// <summary>
        /// Image ID for Obbera 327/325 devices
        /// </summary>
        protected Int32 m_imageObbera327;

        /// <summary>
        /// Image ID for Obbera 320 devices
        /// </summary>
        protected Int32 m_imageObbera320;

        /// <summary>
        /// Image ID for Obbera 324 devices
        /// </summary>
        protected Int32 m_imageObbera324;

        /// <summary>
        /// Image ID for Obbera 330 devices
        /// </summary>
        protected Int32 m_imageObbera330;

        /// <summary>
        /// Image ID for Obbera 335 devices
        /// </summary>
        protected Int32 m_imageObbera335;

        /// <summary>
        /// Image ID for Obbera 340 devices
        /// </summary>
        protected Int32 m_imageObbera340;

        /// <summary>
        /// Image ID for Obbera 350 CU devices
        /// </summary>
        protected Int32 m_imageObbera350_2010_CU;

        /// <summary>
        /// Image ID for Obbera 350 MB devices
        /// </summary>
        protected Int32 m_imageObbera350_2010_MB;

        /// <summary>
        /// Image ID for Obbera 350 and newer devices
        /// </summary>
        protected Int32 m_imageObbera350;

        /// <summary>
        /// Image ID for Obbera 0554.xxx devices
        /// </summary>
        protected Int32 m_imageObbera0554;

        /// <summary>
        /// Image ID for Smartphone devices
        /// </summary>
        protected Int32 m_imageSmartphone;

        /// <summary>
        /// Image ID for Handheld devices
        /// </summary>
        protected Int32 m_imageHandy;

        /// <summary>
        /// Image ID for Computer devices
        /// </summary>
        protected Int32 m_imageComputer;

        /// <summary>
        /// Image ID for Laptop devices
        /// </summary>
        protected Int32 m_imageLaptop;


    }
}
