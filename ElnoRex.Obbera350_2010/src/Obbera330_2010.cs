/*
 * Wraps one measuring instrument behind the Obbera330General device interface by handing each call
 * to a helper object (connection, configuration, sensor, printer, online, storage, fuel, error
 * log), all built around one shared Settings instance. The constructor builds Settings first and
 * passes it to every helper. It also picks the transport type from the connection kind. Connect
 * must follow setting SerialPort, because the port is read only at connect time. Firmware version
 * and country version are cached on first read, and ResetCaches clears them on Disconnect and
 * ThrowError together with the helpers' own caches. The particle flag swaps the online helper and
 * filters which fuels FuelList shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Obbera.Base;
using Obbera.Base.Log;
using DalmeRex;
using ElnoRex;
using ElnoRex.Obbera330General;


namespace ElnoRex.Obbera350_2010
{
   /// <summary>
   /// Device class that converts between the general interface types (FuelData, UserView,
   /// SensorCalData) and the instrument-specific types returned by the helper objects.
   /// </summary>
   public class Obbera330_2010 : ElnoRex.Obbera330General.Obbera330General
   {
     /// <summary>
     /// Guards Dispose so that its body runs once per instance.
     /// </summary>
     private bool disposed = false;
     /// <summary>
     /// Serial number given to the constructor and passed to the connection on every Connect.
     /// </summary>
     private int m_iSerialNumber;
     /// <summary>
     /// Kept to tag log messages with the Bluetooth manager process id when the connection kind is
     /// Bluetooth.
     /// </summary>
     private Obbera330Connection m_connection330;
     private Configuration m_configuration;
     private Connection m_connection;
     /// <summary>
     /// Internal so other classes in the assembly can reach storage directly; created through the
     /// overridable ConstructStorage.
     /// </summary>
     internal Storage m_storage;
     private Sensor m_sensor;
     private Printer m_printer;
     private Online m_online;
     private bool m_bLogCommunication;
     /// <summary>
     /// Shared state object that every helper receives; it also links back to this device and to
     /// the fuel helper.
     /// </summary>
     internal Settings m_settings;
     private Fuel m_fuel;

     /// <summary>
     /// Port used by Connect; it has no effect on an open connection until the next Connect.
     /// </summary>
     private int m_iSerialPort;                    
     private ErrorLogEntry m_error; // for online errors only
     private bool m_bIsParticleUsed; // true only if someone explicitly said so.
     string m_strFirmwareVersion; // cache the firmware version
     /// <summary>
     /// Cached country version, UNKNOWN until the CountryVersion getter first reads it, and set
     /// back to UNKNOWN by ResetCaches.
     /// </summary>
     CountryVersion m_countryVersion;

     /// <summary>
     /// Builds all helpers in dependency order: Settings first, because every helper takes it, then
     /// Configuration before Online and Storage, which also take the configuration.
     /// </summary>
     public Obbera330_2010(Obbera330Connection connection330, bool bLogCommunication, int iSerialNumber)
     {
       // Marks the family through the base class property.
       Obbera330Family = ( Obbera330Family ) Family.obbera330LL;
       
       m_iSerialNumber = iSerialNumber;
       m_settings = new Settings( this );
       m_connection = new Connection( m_settings );
       m_configuration = new Configuration( m_settings );
       m_sensor = new Sensor( m_settings );
       m_printer = new Printer( m_settings );
       m_online = new Online( m_settings, m_configuration );
       // Goes through a virtual factory so a subclass can supply its own Storage; an override runs
       // before the subclass constructor body, so it must not rely on fields set there.
       m_storage = ConstructStorage(m_settings, m_configuration);
       m_fuel = new Fuel( m_settings );
       m_error = new ErrorLogEntry( m_settings );
       // Settings gets the fuel helper only after it exists, so it has no fuel reference while the
       // helpers are being constructed.
       m_settings.Fuel = m_fuel;
       m_bIsParticleUsed = false;
       m_strFirmwareVersion = string.Empty;
       m_countryVersion = CountryVersion.UNKNOWN;

       // Damit der Bluetooth-Manager unterschieden werden kann:
       m_connection330 = connection330; 
       
       // Any connection kind other than Bluetooth or Serial is treated as USB.
       m_bLogCommunication = bLogCommunication;
       if( connection330 == Obbera330Connection.Bluetooth )
         m_settings.Connection.Type = Obbera350ConnectionType.Bluetooth;
       else if( connection330 == Obbera330Connection.Serial )
         m_settings.Connection.Type = Obbera350ConnectionType.Serial;
       else
         m_settings.Connection.Type = Obbera350ConnectionType.USB;
       // The local console logger is attached only when communication logging is requested, so
       // without it OnLogLocal is never called.
       if( bLogCommunication )
       {
         m_settings.LogCommunication = bLogCommunication;
         // LogMessage internal pipeline for debugging purposes:
         LogMessage += new LogEvent ( OnLogLocal );        
       }
     }

     /// <summary>
     /// Factory hook used once by the constructor; the parameters shadow the fields of the same
     /// names, so the values passed in are what the Storage receives.
     /// </summary>
     internal virtual Storage ConstructStorage(Settings m_settings, Configuration m_configuration)
     {
       return new Storage(m_settings, m_configuration);
     }

     /// <summary>
     /// Uses the serial number from the constructor and the current SerialPort value; the family
     /// constant passed here differs from the one set in the constructor.
     /// </summary>
     public override void Connect()
     {
       m_connection.Connect( DeviceFamily.obbera330FL, m_iSerialNumber, m_iSerialPort );
     }

     public override int SerialPort
     {
       get
       {
         return m_iSerialPort;
       } // get
       set
       {
         m_iSerialPort = value;
       } // set
     } // SerialPort

     /// <summary>
     /// Any failure of the query surfaces as an exception from the configuration helper. After the
     /// query succeeds, the device is put into slave mode.
     /// </summary>
     public override void IsAlive()
     {
       // Mit einer trivialen Abfrage wird getestet ob das Gerät noch in Verbindung ist:
       int iDummy = m_configuration.SubDeviceType;

       m_settings.SetDeviceMode( E_DEVICE_MODE.SLAVE );
     }

     /// <summary>
     /// Caches are cleared before the link is closed so that no value read from this device is
     /// reused after a reconnect, possibly to another unit.
     /// </summary>
     public override void Disconnect()
     {
       ResetCaches();
       m_connection.Disconnect();
     }

     /// <summary>
     /// Clears every cache this class and its helpers hold, so the next property read queries the
     /// device again. Called from Disconnect and ThrowError.
     /// </summary>
     private void ResetCaches()
     {
       OnLogMessage( LogType.CHECK_REQUIRED, 0, "Resetting all caches" );
       m_configuration.Reset();
       m_storage.Reset();
       m_fuel.Reset();
       m_settings.Reset();
       m_strFirmwareVersion = string.Empty;
       m_countryVersion = CountryVersion.UNKNOWN;
     }

     /// <summary>
     /// Disconnects only when called with disposing true. The finally block runs the base Dispose
     /// even if Disconnect throws.
     /// </summary>
     protected override void Dispose( bool disposing )
     {
       if( !disposed )
       {
         try
         {
           if (disposing)
           {
             Disconnect();
           } // if
         } 
         finally 
         {
           // call base class
           base.Dispose( disposing );
         } // end finally 
       } // if
     } // Dispose

     public override string Name
     {
       get
       {
         return m_connection.GetDeviceName();
       } // get 
     } // Name

     public override string SerialNumber
     {
       get
       {
         return m_connection.ActualSerialNumber;
       } // get 
     } // SerialNumber

     /// <summary>
     /// Reads the country from the configuration once and casts its numeric ID straight to the
     /// CountryVersion enum; later reads return the cached value until ResetCaches.
     /// </summary>
     public override CountryVersion CountryVersion
     {
       get
       {
         if( m_countryVersion == CountryVersion.UNKNOWN )
         {
           Country350_2010 devCountry = m_configuration.Country;
           m_countryVersion = ( CountryVersion ) ( devCountry.ID );
         } // if
         return m_countryVersion;
       } // get
     } // CountryVersion

     public override string qAVersion
     {
       get
       {
         return m_configuration.qAVersion;
       } // get 
     } // qAVersion

     public override DateTime qADate
     {
       get
       {
         return m_configuration.qADate;
       } // get 
     } // qADate
     
     /// <summary>
     /// Maps the sub device type read from the device to a fixed order number string; sub types
     /// other than 1 to 4 give a placeholder.
     /// </summary>
     public override string OrderNumber
     {
       get
       {
         switch( m_configuration.SubDeviceType )
         {
           case 1: // SilentFL!
             return "0632 3306";
           case 2: // CombiFL!
             return "0632 3307";
           case 3: // SilentFL Prof!
             return "0632 6033";
           case 4: // CombiFL Prof!
             return "0632 6034";
           default: // undefined!
             return "???? ????";
         } // switch
       } // get 
     } // OrderNumber

     /// <summary>
     /// Checks the connection first, then reads the firmware version through the device held by
     /// Settings, cast to this class, so the cached string is used when present. The comparison
     /// against major and minor is done by Helper2010.
     /// </summary>
     internal bool IsFirmwareVersionEqualToOrGreaterThan(int iMajorNeeded, int iMinorNeeded)
     {
       this.m_settings.CheckConnection();
       string strFirmwareVersionActual = 
         ((Obbera330_2010)m_settings.Device).FirmwareVersion;
       return Helper2010.IsFirmwareVersionEqualOrGreaterThan(iMajorNeeded, iMinorNeeded, strFirmwareVersionActual);
     }

     /// <summary>
     /// Loaded from Settings on first read and cached until ResetCaches clears it.
     /// </summary>
     public override string FirmwareVersion
     {
       get
       {
         if(m_strFirmwareVersion == string.Empty)
         {
           m_strFirmwareVersion = m_settings.FirmwareVersion;
         }
         return m_strFirmwareVersion;
       } // get 
     } // FirmwareVersion

     public override DateTime FirmwareDate
     {
       get
       {
         return m_settings.FirmwareDate;
       } // get 
     } // FirmwareDate

     /// <summary>
     /// Same value as GetAccuCapacity, the battery charge in percent read from the configuration.
     /// </summary>
     public override int BatteryCapacity
     {
       get
       {
         return this.GetAccuCapacity();
       }
     } // BatteryCapacity

     public override int GetAccuCapacity()
     {
       return m_configuration.BatteryPercentFull;
     } // GetAccuCapacity

     public override int GetAccuCycles()
     {
       // Die Anzahl ist nicht aus dem Gerät auszulesen.
       return 0;
     } // GetAccuCycles

     public override float OperatingHours
     {
       get
       {
         return m_configuration.OperatingHours;
       } // get 
     } // OperatingHours 

     public override DateTime LastServiceDate
     {
       get
       {
         return m_configuration.LastServiceDate;
       } // get 
     } // LastServiceDate
     
     public override string DeviceName
     {
       get
       {
         return m_connection.DeviceName;
       }
       set
       {
         m_connection.DeviceName = value;
       }
     } // DeviceName

     public override DeviceType DeviceType
     {
       get
       {
         return Constants350.C_obbera330_2010;
       } // get
     } // DeviceType

     /// <summary>
     /// Reads and writes the instrument clock through the configuration helper.
     /// </summary>
     public override DateTime DateTime
     {
       get
       {
         return m_configuration.DateTime;
       } // get 
       set
       {
         m_configuration.DateTime = value;
       } // set
     } // DateTime

     /// <summary>
     /// Sets the instrument clock to the PC's local time through the DateTime setter.
     /// </summary>
     public override void SynchronizeTime()
     {
       this.DateTime = System.DateTime.Now;
     }

     /// <summary>
     /// Both accessors lock on the Settings device object, so they cannot run at the same time as
     /// other code that locks that object. The lock is released only if Monitor.Enter actually took
     /// it.
     /// </summary>
     public override bool DateTimeLock
     {
       get
       {
         Device device = m_settings.Device;
         bool bLockTaken = false;
         bool bRetVal;
         try
         {
           System.Threading.Monitor.Enter( device, ref bLockTaken ); // Anfang kritischer Bereich.
           m_settings.CheckConnection();
           byte bLockTime = 0;
           // The driver fills a single byte; only the value 1 counts as locked, any other value
           // reads as false.
           int iResult = DriverObbera350_2010.OBBERA350SPI_GetDateTimeLock( m_settings.DeviceID, ref bLockTime );
           // The driver result code goes to Helper2010.HandleError before the byte is interpreted.
           Helper2010.HandleError( iResult, "GetDateTimeLock", m_settings.Device);
           bRetVal = ( bLockTime == ( byte ) 1 );
         } // try
         finally
         {
           if( bLockTaken )
           {
             System.Threading.Monitor.Exit( device ); // Ende kritischer Bereich.
           } // if
         } // finally
         return bRetVal;
       } // get 
       set
       {
         Device device = m_settings.Device;
         bool bLockTaken = false;
         try
         {
           System.Threading.Monitor.Enter( device, ref bLockTaken ); // Anfang kritischer Bereich.
           m_settings.CheckConnection();
           // true is sent as 1 and false as 0.
           byte bDTLockValue = 0;
           if( value == true )
             bDTLockValue = 1;
           int iResult = DriverObbera350_2010.OBBERA350SPI_SetDateTimeLock( m_settings.DeviceID, bDTLockValue );
           Helper2010.HandleError( iResult, "SetDateTimeLock", m_settings.Device);
         } // try
         finally
         {
           if( bLockTaken )
           {
             System.Threading.Monitor.Exit( device ); // Ende kritischer Bereich.
           } // if
         } // finally
       } // set
     } // DateTimeLock       

     public override float O2Reference
     {
       get
       {
         return m_sensor.O2Reference;
       } // get
       set
       {
         m_sensor.O2Reference = value;
       } // set
     } // O2Reference

     public override float NO2Add
     {
       get
       {
         return m_sensor.NO2Add;
       } // get
       set
       {
         m_sensor.NO2Add = value;
       } // set
     } // NO2Add

     public override bool IsNO2AdditionUsefull()
     {
       return m_sensor.IsNO2AdditionUsefull();
     } // IsNO2AdditionUsefull

     public override SensorData[] GetSensorData()
     {
       // only needed for display, return empty dummy
       SensorData[] sensorData = new SensorData[0];
       
       return sensorData;
     } // GetSensorData

     /// <summary>
     /// Scans the calibration records of all sensors for ZIV CO cell types (low, high, ambient,
     /// portable). Each matching record overwrites retVal, so the values returned come from the
     /// last match in sensor and record order. With no sensors, or no match, only Date is set, to
     /// DateTime.MinValue.
     /// </summary>
     public override ZivCoSensorCalData ZivCoSensorCalData
     {
       get
       {
         SensorCalData[] calData = GetCalibrationData();
         ZivCoSensorCalData retVal = new ZivCoSensorCalData();
         // have to init with Min time, otherwise 'error CS0170: Use of possibly unassigned field 'Date''
         DateTime newDate = System.DateTime.MinValue;
         retVal.Date = newDate;
         if( calData.Length == 0 )
         {
           return retVal;
         }

         foreach( SensorCalData cd in calData )
         {
           for( int i = 0; i < cd.Calibrations.Length; i++ )
           {
             if( cd.Calibrations[ i ].Date >= newDate )
             {
               if( cd.CellType == Constants350.C_CellType_ZIV_CO_LOW ||
                 cd.CellType == Constants350.C_CellType_ZIV_CO_HIGH ||
                 cd.CellType == Constants350.C_CellType_ZIV_CO_AMBIENT ||
                 cd.CellType == Constants350.C_CellType_ZIV_CO_PORTABLE
                 )
               {
                 retVal.Date = cd.Calibrations[ i ].Date;
                 retVal.Soll = cd.Calibrations[ i ].Soll;
                 retVal.Ist = cd.Calibrations[ i ].Ist;
                 retVal.NachKalfaktor = cd.Calibrations[ i ].NachKalfaktor;
                 // The numeric unit code is converted to a unit name by ZIV.GetUnitNameZIV2013.
                 retVal.Unit = ZIV.GetUnitNameZIV2013( ( ushort ) ( cd.Unit ) );
               } // if
             }
           } // for
         } // foreach
         
         return retVal;
       } // get
     } // ZivCoSensorCalData

     /// <summary>
     /// Builds one SensorCalData per sensor by asking the sensor helper for the calibration history
     /// of that cell type.
     /// </summary>
     public override SensorCalData[] GetCalibrationData()
     {
       Sensor350_2010[] sd = m_sensor.GetSensorData();

       // No sensors gives an empty array.
       if( sd.Length == 0 )
       {
         return new SensorCalData[ 0 ];
       } // if

       SensorCalData350[] scd = new SensorCalData350[ sd.Length ];

       List<SensorCalData> sensorCalData = new List<SensorCalData>();

       int i = 0;
       foreach( Sensor350_2010 s in sd )
       {
         scd[ i ] = m_sensor.GetCalibrationData( s.CellType );
         // If any sensor reports zero recalibrations, the whole result is an empty array, and
         // entries already built for earlier sensors are dropped.
         if( scd[ i ].CountRecal == 0 )
         {
           return new Obbera330General.SensorCalData[ 0 ];
         } // if
         Obbera330General.CalData t = new CalData();
         // The calibration array is sized by CountRecal and filled with index j, one slot per
         // record in the sensor's calibration list.
         SensorCalData ssX = new SensorCalData( scd[ i ].CountRecal );
         int j = 0;
         foreach( CalData350 c in scd[ i ].Calibrations )
         {
           t.Date = c.Date;
           t.Soll = c.Soll;
           t.Ist = c.Ist;
           t.NachKalfaktor = c.NachKalfaktor;
           ssX.Calibrations[ j ].Date = c.Date;
           ssX.Calibrations[ j ].Soll = c.Soll;
           ssX.Calibrations[ j ].Ist = c.Ist;
           ssX.Calibrations[ j ].NachKalfaktor = c.NachKalfaktor;
           j++;
         } // foreach
         ssX.CellType = s.CellType;
         ssX.CountRecal = scd[ i ].CountRecal;
         ssX.SerialNumber = ( uint ) s.SerialNumber;
         ssX.OriginalCalibrationDate = s.CheckDate;
         // Used hours are lifetime minus remaining; for example a lifetime of 1000 with 250
         // remaining gives 750.
         ssX.fPPMHoursActual = s.FilterLifeTime - s.FilterRemaining;
         ssX.fPPMHoursMax = s.FilterLifeTime;
         ssX.Unit = s.Unit;
         sensorCalData.Add( ssX );
         i++;
       } // foreach

       return sensorCalData.ToArray();
     } // GetCalibrationData

     public override int GetPrintTextNumber()
     {
       return m_printer.GetPrintTextNumber();
     } // GetPrintTextNumber

     public override void SetPrintText(int iLine, string strText)
     {
       m_printer.SetPrintText( iLine, strText );
     } // SetPrintText

     public override string GetPrintText(int iLine)
     {
       return m_printer.GetPrintText( iLine );
     } // GetPrintText

     public override string[] ReadOnlineConfiguration()
     {
       return m_online.ReadOnlineConfiguration();
     } // ReadOnlineConfiguration

     public override int[] ReadOnlineNormIDs()
     {
       return m_online.ReadOnlineNormIDs();
     } // ReadOnlineNormIDs

     public override ActualMeasurementValue[] GetActualMeasurement()
     {
       return m_online.GetActualMeasurement();
     } // GetActualMeasurement

     /// <summary>
     /// Reads the current fuel id and passes it as both arguments of GetFuelDetails. Only name, CO2
     /// max, O2 reference and id are copied into the result.
     /// </summary>
     public override FuelData GetActualFuelData()
     {
       ushort fuelId = m_fuel.GetCurrentFuelId();
       FuelData350_2010 fuelData = m_fuel.GetFuelDetails( fuelId, fuelId );

       return new FuelData()
       {
         Name = fuelData.Name,
         fCO2max = fuelData.CO2Max,
         fO2Bezug = fuelData.O2Bezug,
         FuelID = fuelId
       };   
     } // GetActualFuelData

     public override string[] ReadOnlineValues()
     {
       return m_online.ReadOnlineValues();
     } // ReadOnlineValues

     public override int GetMinOnlineCycle()
     {
       // das wird für Obbera350 nicht benötigt!
       return 1;
     } // GetMinOnlineCycle

     public override void StartOnline()
     {
       m_online.Start();
     } // StartOnline

     public override void StopOnline()
     {
       m_online.Stop();
     } // StopOnline

     public override void SetOnlinePhase(int iPhase)
     {
     } // SetOnlinePhase

     public override bool IsOnlineReady()
     {
       return m_online.IsOnlineReady();
     } // IsOnlineReady

     /// <summary>
     /// Error states are always read for the online memory mode.
     /// </summary>
     public override ErrorState[] GetErrorState()
     {
       return m_error.GetErrorState( TesterBase.Constants.MemoryMode.MB_ONLINE );
     } // GetErrorState

     public override bool HasOnlineOptions()
     {
       return false;
     } // HasOnlineOptions

     public override int AdditionalOnlineDigits
     {
       get
       {
         return m_online.AdditionalOnlineDigits;
       } // get
       set
       {
         m_online.AdditionalOnlineDigits = value;
       } // set
     } // AdditionalOnlineDigits

     /// <summary>
     /// Fixed limit that does not depend on what the device reports.
     /// </summary>
     public override int MaxAllowedLocations
     {
       get
       {
         return 400;
       }
     }

     public override LocationDescr[] GetAllLocations()
     {
       return m_storage.GetAllLocations();
     } // GetAllLocations

     public override void LoadLocations(LocationDescr[] locations)
     {
       m_storage.LoadLocations(locations);
     } // LoadLocations

     public override void RemoveLocations( string[] strLocations)
     {
       m_storage.RemoveLocations( strLocations );
     } // RemoveLocations

     public override void ChangeLocation(LocationDescr location)
     {
       m_storage.ChangeLocation( location );
     } // ChangeLocation

     // Protokolle lesen  
     public override Protocols Protocols
     {
       // When the current fuel is a particle fuel, the fuel text of every protocol location is
       // cleared before the collection is returned.
       get
       {
         Protocols protocols = m_storage.Protocols;
         ushort fuelId = m_fuel.GetCurrentFuelId();
         if (m_fuel.GetFuelDetails(fuelId, fuelId).IsParticleFuel)
         {
           // remove fuel information in the scope of the particle matter
           foreach( ElnoRex.Protocol protocol in protocols )
           {
             protocol.Location.Fuel = string.Empty;
           } // foreach
         } // if 
         return protocols;
       } // get
     } // Protocols

     // Protokoll lesen. Protokollobjekt entspricht dem IndexFile; Rückgabe ist der Fileinhalt
     public override string ReadProtocol( Protocol protocol )
     {
       return m_storage.ReadProtocol( protocol );
     } // ReadProtocol

     public override void DeleteProtocol(Protocol protocol)
     {
       m_storage.RemoveProtocol( protocol );
     } // DeleteProtocol

     public override void DeleteMemory()
     {
       m_storage.Wipe();
     } // DeleteMemory

     /// <summary>
     /// The getter first sets the measurement mode to flue gas on Settings; the change stays in
     /// effect after the call. Any exception is logged through the device and an empty array is
     /// returned.
     /// </summary>
     public override ElnoRex.Obbera330General.UserView[] UserView
       {
         get
         {
           m_settings.MeasMode = MeasMode.Fluegas;
           try
           {
           UserView350[] userView350 = m_configuration.UserView;
           ElnoRex.Obbera330General.UserView[] userView =
             new ElnoRex.Obbera330General.UserView[userView350.Length];
           for (int i = 0; i < userView350.Length; i++)
           {

             userView[i] = new ElnoRex.Obbera330General.UserView();
             userView[i].strViewIdent = userView350[i].strViewIdent;
             // The unit text is resolved from the numeric unit code using the device type held in
             // Settings.
             userView[i].strUnit = IdToString.GetUnit(m_settings.DeviceType, (uint)userView350[i].unit );
             userView[i].unit = userView350[i].unit;
             userView[i].viewIdent = (ElnoRex.Obbera330General.ViewIdent)userView350[i].dwIdent;
             // Blank lines get byIdent 0; every other entry gets its 1-based position, so the
             // third entry (i = 2) gets 3.
             if (userView350[i].dwIdent == Constants350.IDENT_OF_BLANK_LINE)
               userView[i].byIdent = 0;
             else
               userView[i].byIdent = (byte)(i + 1);
           } // for
           return userView;
         } // try
         catch (Exception ex)
         {
           m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.ERROR, 0, Obbera.Base.Format.Exception(ex));
           return new ElnoRex.Obbera330General.UserView[0];
         }
         } // get 
         // Only ident, unit text, view name and unit are passed to the configuration; byIdent is
         // not sent.
         set
         {
           UserView350[] userView350 = new UserView350[ value.Length ];
           for( int i = 0; i < value.Length; i++ )
           {
             userView350[ i ].dwIdent = ( uint ) ( int ) ( value[ i ].viewIdent );
             userView350[ i ].strUnit = value[ i ].strUnit;
             userView350[ i ].strViewIdent = value[ i ].strViewIdent;
             userView350[ i ].unit = value[ i ].unit;
           } // for
           m_configuration.UserView = userView350;
         } // set
       } // UserView

       /// <summary>
       /// Converts the device's ident list to the general type; byIdent here is the 0-based
       /// position, unlike the 1-based numbering in UserView. Any exception is logged and gives an
       /// empty array.
       /// </summary>
       public override IdentInfo[] GetIdentInfo()
       {
         try
         {
       IdentInfo350_2010[] ident350 = m_configuration.GetIdentInfo();
       IdentInfo[] ident = new IdentInfo[ ident350.Length ];
       for( int i = 0; i < ident350.Length; i++ )
       {
         ident[ i ] = new IdentInfo();
         ident[ i ].strViewIdent = ident350[ i ].strViewIdent;
         ident[ i ].units = ident350[ i ].units;
         ident[ i ].viewIdent = ( ElnoRex.Obbera330General.ViewIdent )ident350[ i ].dwIdent;
         ident[ i ].byIdent = ( byte )i;
       } // for
       return ident;
     } // try
         catch (Exception ex)
         {
           m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.ERROR, 0, Obbera.Base.Format.Exception(ex));
           return new IdentInfo[0];
         }
       } // GetIdentInfo

       /// <summary>
       /// Uses this class's fixed DeviceType to look up the unit name.
       /// </summary>
       public override string GetUnitName330( int uUnit )
       {
         return IdToString.GetUnit (DeviceType, 
                                (uint) uUnit );           
       } // GetUnitName330; braucht der Manager

       public override Einheit[] GetViewUnits( ViewIdent viewIdent )
       {
         return base.GetViewUnits (viewIdent);

       } // GetViewUnits
       /// <summary>
       /// Writes log events to the console, prefixed with the event time and the name of the method
       /// found in stack frame 2, two calls above this handler.
       /// </summary>
       void OnLogLocal(object sender, LogEventArgs logEvent)
       {
         if (logEvent != null)
         {
           // update loginfo
           StackTrace stackTrace = new StackTrace();
           StackFrame stackFrame = stackTrace.GetFrame(2);
           MethodBase methodBase = stackFrame.GetMethod();

           Console.WriteLine(logEvent.DateTime + methodBase.Name +
             "(): " +
             logEvent.Text );
         }
       }

       /// <summary>
       /// On a Bluetooth connection, the Bluetooth manager process id is appended before the
       /// message goes to the base logger.
       /// </summary>
       public override void OnLogMessage( LogType logType, int iNumber, string strText )
       {
         if( m_connection330 == Obbera330Connection.Bluetooth)
         {
           strText = strText + " with BTManager (" + Bluetooth.ProcessId + ")";
         }

         base.OnLogMessage( logType, iNumber, strText );
       }

       public virtual string[] GetFuelTexts()
       {
         return m_fuel.GetFuelNames();
       } // GetFuelTexts

       /// <summary>
       /// Converts the device fuel list to the general FuelData type. Coeff[0] to Coeff[3] map to
       /// VAG, Hu, VLmin and H2O. The extra loss coefficients go to the QA slots in a layout that
       /// depends on LossCoeffType.
       /// </summary>
       public override Obbera330General.FuelData[] FuelList
       {
         get
         {
           FuelData350_2010[] fuelData350 = m_fuel.FuelList;
           List<Obbera330General.FuelData> fuelData = new List<Obbera330General.FuelData>();
           for( int i = 0; i < fuelData350.Length; i++ )
           {
             Obbera330General.FuelData fd;
             fd = new Obbera330General.FuelData();
             fd.Name = fuelData350[ i ].Name;
             fd.fCO2max = fuelData350[ i ].CO2Max;
             fd.fO2Bezug = fuelData350[ i ].O2Bezug;
             fd.fVAG = fuelData350[ i ].Coeff[ 0 ];
             fd.fHu = fuelData350[ i ].Coeff[ 1 ];
             fd.fVLmin = fuelData350[ i ].Coeff[ 2 ];
             fd.fH2O = fuelData350[ i ].Coeff[ 3 ];
             // All ten QA values and names start as zero and empty, so slots that the loss type
             // does not fill stay that way, and so do all slots for any other loss type.
             fd.fQA1 = 0f;
             fd.strQA1 = string.Empty;
             fd.fQA2 = 0f;
             fd.strQA2 = string.Empty;
             fd.fQA3 = 0f;
             fd.strQA3 = string.Empty;
             fd.fQA4 = 0f;
             fd.strQA4 = string.Empty;
             fd.fQA5 = 0f;
             fd.strQA5 = string.Empty;
             fd.fQA6 = 0f;
             fd.strQA6 = string.Empty;
             fd.fQA7 = 0f;
             fd.strQA7 = string.Empty;
             fd.fQA8 = 0f;
             fd.strQA8 = string.Empty;
             fd.fQA9 = 0f;
             fd.strQA9 = string.Empty;
             fd.fQA10 = 0f;
             fd.strQA10 = string.Empty;
             switch( fuelData350[ i ].LossCoeffType )
             {
               // I2 layout: Coeff[5..10] go to QA1, QA2, QA6, QA7, QA5, QA8 in that order; QA3,
               // QA4, QA9 and QA10 stay empty.
               case TLossCoeffType.geI2:
                 fd.fQA1 = fuelData350[ i ].Coeff[ 5 ];
                 fd.strQA1 = fuelData350[ i ].CoeffName[ 5 ];
                 fd.fQA2 = fuelData350[ i ].Coeff[ 6 ];
                 fd.strQA2 = fuelData350[ i ].CoeffName[ 6 ];
                 fd.fQA6 = fuelData350[ i ].Coeff[ 7 ];
                 fd.strQA6 = fuelData350[ i ].CoeffName[ 7 ];
                 fd.fQA7 = fuelData350[ i ].Coeff[ 8 ];
                 fd.strQA7 = fuelData350[ i ].CoeffName[ 8 ];
                 fd.fQA5 = fuelData350[ i ].Coeff[ 9 ];
                 fd.strQA5 = fuelData350[ i ].CoeffName[ 9 ];
                 fd.fQA8 = fuelData350[ i ].Coeff[ 10 ];
                 fd.strQA8 = fuelData350[ i ].CoeffName[ 10 ];
                 break;
               // US layout: same as I2, plus Coeff[11] going to QA9.
               case TLossCoeffType.geUS:
                 fd.fQA1 = fuelData350[ i ].Coeff[ 5 ];
                 fd.strQA1 = fuelData350[ i ].CoeffName[ 5 ];
                 fd.fQA2 = fuelData350[ i ].Coeff[ 6 ];
                 fd.strQA2 = fuelData350[ i ].CoeffName[ 6 ];
                 fd.fQA6 = fuelData350[ i ].Coeff[ 7 ];
                 fd.strQA6 = fuelData350[ i ].CoeffName[ 7 ];
                 fd.fQA7 = fuelData350[ i ].Coeff[ 8 ];
                 fd.strQA7 = fuelData350[ i ].CoeffName[ 8 ];
                 fd.fQA5 = fuelData350[ i ].Coeff[ 9 ];
                 fd.strQA5 = fuelData350[ i ].CoeffName[ 9 ];
                 fd.fQA8 = fuelData350[ i ].Coeff[ 10 ];
                 fd.strQA8 = fuelData350[ i ].CoeffName[ 10 ];
                 fd.fQA9 = fuelData350[ i ].Coeff[ 11 ];
                 fd.strQA9 = fuelData350[ i ].CoeffName[ 11 ];
                 break;
               // Param10 layout: Coeff[5..12] go to QA1 through QA8 in order. Only this layout
               // fills strQA3, which the setter uses to tell the layouts apart.
               case TLossCoeffType.geParam10:
                 fd.fQA1 = fuelData350[ i ].Coeff[ 5 ];
                 fd.strQA1 = fuelData350[ i ].CoeffName[ 5 ];
                 fd.fQA2 = fuelData350[ i ].Coeff[ 6 ];
                 fd.strQA2 = fuelData350[ i ].CoeffName[ 6 ];
                 fd.fQA3 = fuelData350[ i ].Coeff[ 7 ];
                 fd.strQA3 = fuelData350[ i ].CoeffName[ 7 ];
                 fd.fQA4 = fuelData350[ i ].Coeff[ 8 ];
                 fd.strQA4 = fuelData350[ i ].CoeffName[ 8 ];
                 fd.fQA5 = fuelData350[ i ].Coeff[ 9 ];
                 fd.strQA5 = fuelData350[ i ].CoeffName[ 9 ];
                 fd.fQA6 = fuelData350[ i ].Coeff[ 10 ];
                 fd.strQA6 = fuelData350[ i ].CoeffName[ 10 ];
                 fd.fQA7 = fuelData350[ i ].Coeff[ 11 ];
                 fd.strQA7 = fuelData350[ i ].CoeffName[ 11 ];
                 fd.fQA8 = fuelData350[ i ].Coeff[ 12 ];
                 fd.strQA8 = fuelData350[ i ].CoeffName[ 12 ];
                 break;
             } // switch

             fd.FuelID = fuelData350[ i ].ID;
             fd.FuelType = fuelData350[ i ].FuelType;
             fd.IsTestgas = fuelData350[ i ].IsTestgas;
             fd.UserFuel = fuelData350[ i ].UserFuel;
             fd.IsParticleFuel = fuelData350[ i ].IsParticleFuel;
              
             // CO2 max and O2 reference get fixed name keys, while the other base coefficients
             // take their names from CoeffName.
             fd.strCO2max = "COEFF_CO2_MAX";
             fd.strH2O = fuelData350[i].CoeffName[ 3 ];
             fd.strHu = fuelData350[ i ].CoeffName[ 1 ];
             fd.strO2Bezug = "COEFF_O2_REF";
             fd.strVAG = fuelData350[ i ].CoeffName[ 0 ];
             fd.strVLmin = fuelData350[ i ].CoeffName[ 2 ];
             fd.Changed = false;

             // Only fuels whose particle flag matches the current particle mode are returned, so
             // switching SetUseParticleMeasurement changes the visible list.
             if (fuelData350[i].IsParticleFuel == m_bIsParticleUsed)
             {
               fuelData.Add(fd);
             }
             // else do not use this fuel
           } // for
           return fuelData.ToArray();
         } // get 
         // Builds 13-slot coefficient arrays, all starting at zero with empty names; only the
         // values are filled in, so the names sent to the device stay empty.
         set
         {
           FuelData350_2010[] fuelData350 = new FuelData350_2010[ value.Length ];
           for( int i = 0; i < value.Length; i++ )
           {
             fuelData350[ i ] = new FuelData350_2010();
             fuelData350[ i ].Name = value[ i ].Name;
             fuelData350[ i ].CO2Max = value[ i ].fCO2max;
             fuelData350[ i ].O2Bezug = value[ i ].fO2Bezug;
             fuelData350[ i ].Coeff = new float[ 13 ];
             fuelData350[ i ].CoeffName = new string[ 13 ];
             for( int j = 0; j < 13; j++ )
             {
               fuelData350[ i ].Coeff[ j ] = 0.0f;
               fuelData350[ i ].CoeffName[ j ] = string.Empty;
             } // for
             fuelData350[ i ].Coeff[ 0 ] = value[ i ].fVAG;
             fuelData350[ i ].Coeff[ 1 ] = value[ i ].fHu;
             fuelData350[ i ].Coeff[ 2 ] = value[ i ].fVLmin;
             fuelData350[ i ].Coeff[ 3 ] = value[ i ].fH2O;
             fuelData350[ i ].ID = ( ushort ) value[ i ].FuelID;
             fuelData350[ i ].FuelType = value[ i ].FuelType;
             fuelData350[ i ].IsTestgas = value[ i ].IsTestgas;
             fuelData350[ i ].UserFuel = value[ i ].UserFuel;
             fuelData350[ i ].IsParticleFuel = value[ i ].IsParticleFuel;
             fuelData350[ i ].Changed = value[ i ].Changed;
             // An empty strQA3 selects the I2/US slot order (QA1, QA2, QA6, QA7, QA5, QA8, QA9,
             // with slot 12 at zero). Otherwise the Param10 order QA1 to QA8 is used, which
             // matches how the getter filled them.
             if( value[ i ].strQA3.Length == 0 )
             {
               fuelData350[ i ].Coeff[ 5 ] = value[ i ].fQA1;
               fuelData350[ i ].Coeff[ 6 ] = value[ i ].fQA2;
               fuelData350[ i ].Coeff[ 7 ] = value[ i ].fQA6;
               fuelData350[ i ].Coeff[ 8 ] = value[ i ].fQA7;
               fuelData350[ i ].Coeff[ 9 ] = value[ i ].fQA5;
               fuelData350[ i ].Coeff[ 10 ] = value[ i ].fQA8;
               fuelData350[ i ].Coeff[ 11 ] = value[ i ].fQA9;
               fuelData350[ i ].Coeff[ 12 ] = 0.0f;
             } // if
             else
             {
               fuelData350[ i ].Coeff[ 5 ] = value[ i ].fQA1;
               fuelData350[ i ].Coeff[ 6 ] = value[ i ].fQA2;
               fuelData350[ i ].Coeff[ 7 ] = value[ i ].fQA3;
               fuelData350[ i ].Coeff[ 8 ] = value[ i ].fQA4;
               fuelData350[ i ].Coeff[ 9 ] = value[ i ].fQA5;
               fuelData350[ i ].Coeff[ 10 ] = value[ i ].fQA6;
               fuelData350[ i ].Coeff[ 11 ] = value[ i ].fQA7;
               fuelData350[ i ].Coeff[ 12 ] = value[ i ].fQA8;
             } // else
           } // for
           m_fuel.FuelList = fuelData350;
         } // set
       } // FuelList

       /// <summary>
       /// Goes through the FuelList getter, so it reads the whole list from the device and reports
       /// false for fuels hidden by the current particle mode.
       /// </summary>
       public override bool IsFuelAvailable(ushort wFuelId)
       {
         List<Obbera330General.FuelData> fuelList = new List<Obbera330General.FuelData>( FuelList );
         return fuelList.Exists( p => p.FuelID == wFuelId );

       } // IsFuelAvailable

       public override uint[] GetRelatedIdents(uint iIdent)
       {
         return m_configuration.GetRelatedIdents( iIdent );
       } // GetRelatedIdents

       public override string Password
       {
         get
         {
           return m_configuration.Password;
         } // get
         set
         {
           m_configuration.Password = value;
         } // set
       } // Password

       /// <summary>
       /// The calling method is logged first, then caches are cleared so later reads query the
       /// device again. The instrument log is copied to the system log before the base class raises
       /// the error.
       /// </summary>
       public override void ThrowError( DeviceError deviceError, string strDescription )
       {
         // Damit kann auf den genauen Ort der Fehlermeldung zurückgeschlossen werden:
         OnLogMessage( LogType.INFO, 0, "throwing error as called by " + ElnoRex.Obbera350_2010.Helper2010.GetCallingMethodName());

         ResetCaches();
         
         // System Log aufzeichnen
         m_settings.CopyObbera350LogToSystemLog();
         base.ThrowError( deviceError, strDescription );
       } // ThrowError

       /// <summary>
       /// Replaces the online helper with a particle or a standard instance built from the same
       /// Settings and configuration. Only the particle case also tells the connection to ignore a
       /// running measurement. The flag is stored last and then drives the FuelList filter.
       /// </summary>
       public override void SetUseParticleMeasurement(bool bIsParticleUsed)
       {
         if (bIsParticleUsed) // only for non-default !
         {
           // get Online without checking the state of the instrument - we know what we are doing
           m_connection.IgnoreRunningMeasurement = true;
           m_online = new ParticleOnline( m_settings, m_configuration);
         }
         else // free the particle instance
         {
           m_online = new Online( m_settings, m_configuration);
         }
         
         // remember what we have done:         
         m_bIsParticleUsed = bIsParticleUsed;
       } // SetUseParticleMeasurement

      
       /// <summary>
       /// True only for firmware 1.11 or newer with a current fuel of US loss type. The &amp;&amp;
       /// means the fuel is not queried when the firmware is older.
       /// </summary>
       public override bool UsesGlobalO2RefValue
       {
         get
         {
           return IsFirmwareVersionEqualToOrGreaterThan ( 1, 11 ) && HasUsFuel ();
         } // get
       }  // UsesGlobalO2RefValue

       /// <summary>
       /// Looks up the current fuel's details and checks whether its loss coefficient type is geUS.
       /// </summary>
       protected bool HasUsFuel()
       {
         bool bRetVal = false; 
         ushort fuelId = m_fuel.GetCurrentFuelId();
         if ( m_fuel.GetFuelDetails ( fuelId, fuelId ).LossCoeffType == TLossCoeffType.geUS ) 
         {
           bRetVal = true;
         }
         return bRetVal;
       }
       public override void ClearBluetoothConnectionCache()
       {
         m_connection.ClearBluetoothConnectionCache();
       }

       // Enables the MSD storage (Mass Storage Device)
       public override void EnableMSD()
       {
         m_storage.EnableMSD();
       }

       /// <summary>
       /// Returned from the configuration's device ident number.
       /// </summary>
       public override string InstrumentID
       {
         get { return m_configuration.GetDeviceIndentNumber();  } // get
       } // InstrumentID

       public override int RemoveEmptyFolders()
       {
         return m_storage.RemoveEmptyFolders();
       } // RemoveEmptyFolders

       /// <summary>
       /// Internal accessors that let other classes in the assembly use the error log and sensor
       /// helpers of this device.
       /// </summary>
       internal ErrorLogEntry Error
       {
         get { return m_error; } // get
       } // Error

       internal Sensor Sensor
       {
         get { return m_sensor; } // get
       } // Sensor
     } // Obbera330_2010
}
