/*
 * Base device for the 330 family: it extends Device and implements IObbera330, and a derived class
 * overrides whatever its hardware supports. Almost every member reports
 * DeviceError.eFunctionNotAvailable through ThrowError. A few members succeed instead and return
 * fixed values, and some are no-ops. A static helper reads a registry flag that decides whether a
 * given connection type may be used. Nothing here keeps state between calls apart from the public
 * Obbera330Family field.
 */
using System;
using Microsoft.Win32;
using Obbera.Base;

namespace ElnoRex.Obbera330General
{
  public class Obbera330General : Device, IObbera330
  {
    public Obbera330Family Obbera330Family = Obbera330Family.obbera330_2004;

    /// <summary>
    /// Empty override, so calling Connect on the base class does nothing and raises no error.
    /// </summary>
    public override void Connect()
    {
    }

    public virtual int Connection
    {
      get
      {
        // The return runs only if ThrowError hands control back; callers then get 0, which is a
        // placeholder, not a reading. The other members handle errors the same way.
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return 0;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual int SerialPort
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return 0;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual string OrderNumber
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return string.Empty;
      }
    }

    public virtual DateTime FirmwareDate
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return DateTime.MinValue;
      }
    }

    public virtual bool DateTimeLock
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return false;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual int GetAccuCapacity()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return 0;
    }

    public virtual int GetAccuCycles()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return 0;
    }

    /// <summary>
    /// Set-only, so code cannot read this property back from any Obbera330General.
    /// </summary>
    public virtual bool LCDBeleuchtung
    {
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual string qAVersion
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return string.Empty;
      }
    }

    public virtual DateTime qADate
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return DateTime.MinValue;
      }
    }

    public virtual float OperatingHours
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return 0.0f;
      }
    }

    public virtual UserView[] UserView
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return (UserView[]) null;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual float NO2Add
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        // NaN instead of 0 keeps the placeholder apart from a real zero addition value.
        return float.NaN;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    /// <summary>
    /// Returns true even though the NO2Add getter and setter on this class report the function as
    /// unavailable.
    /// </summary>
    public virtual bool IsNO2AdditionUsefull()
    {
      return true;
    }

    public virtual float O2Reference
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return float.NaN;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual IdentInfo[] GetIdentInfo()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (IdentInfo[]) null;
    }

    public virtual string GetUnitName330(int uUnit)
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return string.Empty;
    }

    public virtual Einheit[] GetViewUnits(ViewIdent viewIdent)
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (Einheit[]) null;
    }

    public virtual ActualMeasurementValue[] GetActualMeasurement()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (ActualMeasurementValue[]) null;
    }

    public virtual FuelData GetActualFuelData()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      // A default FuelData has null strings, zero floats and false flags.
      return new FuelData();
    }

    public virtual SensorData[] GetSensorData()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (SensorData[]) null;
    }

    public virtual void SetSensorCutOff(int iCell, CellTypes cellType, int iOutIdent, float fNewValue)
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
    }

    public virtual FuelData[] FuelList
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        return (FuelData[]) null;
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public override bool IsFuelAvailable(ushort wFuelId)
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return false;
    }

    public virtual SensorCalData[] GetCalibrationData()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (SensorCalData[]) null;
    }

    public virtual void DeleteMemory()
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
    }

    public virtual uint[] GetRelatedIdents(uint iIdent)
    {
      this.ThrowError(DeviceError.eFunctionNotAvailable);
      return (uint[]) null;
    }

    /// <summary>
    /// The getter returns a constant without error while the setter reports unavailable, so reading
    /// Password on the base class never fails.
    /// </summary>
    public virtual string Password
    {
      get
      {
        return "";
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    public virtual ParticulatesCoefficients ParticleCoefficients
    {
      get
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
        // A default ParticulatesCoefficients has every float at 0, which lies inside all three
        // ranges, so AreValid returns true for this placeholder.
        return default (ParticulatesCoefficients);
      }
      set
      {
        this.ThrowError(DeviceError.eFunctionNotAvailable);
      }
    }

    /// <summary>
    /// No-op. Unlike the other setters, it raises no error when the device does not override it.
    /// </summary>
    public virtual void SetUseParticleMeasurement(bool bIsParticleUsed)
    {
    }

    public virtual bool UsesGlobalO2RefValue
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// No-op default for the IObbera330 member; a derived class with Bluetooth support overrides
    /// it.
    /// </summary>
    public virtual void ClearBluetoothConnectionCache()
    {
    }

    /// <summary>
    /// Returns true only when the registry value named "IASvia" plus con, read under the key for
    /// ProgramType.eMPROBook, has exactly the text "1". For example, con "USB" reads "IASviaUSB".
    /// </summary>
    public static bool IsConnectionToObbera330iAllowed(string con)
    {
      bool flag = false;
      try
      {
        // Any exception here, including a null from the lookup reaching ToString, is caught and
        // leaves the result false.
        if (RegistryAccessor.GetRegistryKey(ProgramType.eMPROBook).GetValue("IASvia" + con).ToString() == "1")
          flag = true;
      }
      catch (Exception)
      {
      }
      return flag;
    }
  }
}
