/*
 * Declares plain data shapes: two byte-backed enums and three structs, two of them packed without
 * padding so their field order and offsets follow a fixed byte layout.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Values start at 1, so a zero-initialised field of this type holds no named member.
/// </summary>
public enum OilDerivatives : byte
{
    NotMeasured = 1,
    Present = 2,
    NotPresent = 3
}

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// Pack = 1 removes alignment padding; with 35 ushort fields the struct spans 70 bytes, each
    /// field at twice its position, e.g. wVoltage, the tenth field, at byte 18.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct BATTINFO
    {
        public ushort wManufacturerAccess;
        public ushort wRemainingCapacityAlarm;
        public ushort wRemainingTimeAlarm;
        public ushort wBatteryMode;
        public ushort wAtRate;
        public ushort wAtRateTimeToFull;
        public ushort wAtRateTimeToEmpty;
        public ushort wAtRateOK;
        public ushort wTemperature;
        public ushort wVoltage;
        public ushort wCurrent;
        public ushort wAverageCurrent;
        public ushort wMaxError;
        public ushort wRelativeStateOfCharge;
        public ushort wAbsoluteStateOfCharge;
        public ushort wRemainingCapacity;
        public ushort wFullChargeCapacity;
        public ushort wRunTimeToEmpty;
        public ushort wAverageTimeToEmpty;
        public ushort wAverageTimeToFull;
        public ushort wChargingCurrent;
        public ushort wChargingVoltage;
        public ushort wBatteryStatus;
        public ushort wCycleCount;
        public ushort wDesignCapacity;
        public ushort wDesignVoltage;
        public ushort wSpecificationInfo;
        public ushort wSerialNumber;
        public ushort wPackStatusAndConfig;
        public ushort wVCELL4;
        public ushort wVCELL3;
        public ushort wVCELL2;
        public ushort wVCELL1;
        public ushort wVPACK;
        public ushort wAFEData;
    }

    /// <summary>
    /// Also starts at 1, leaving 0 unnamed.
    /// </summary>
    public enum BeforeAfterCat : byte
    {
        Before = 1,
        After = 2
    }

    /// <summary>
    /// Default struct layout, unlike its packed neighbours: one dated record with Ist, Soll and
    /// NachKalfaktor floats.
    /// </summary>
    public struct CalData350
    {
        public DateTime Date;
        public float Ist;
        public float Soll;
        public float NachKalfaktor;
    }

    /// <summary>
    /// Packed like BATTINFO, so the size of TDATE sets every later offset; reordering or retyping a
    /// field shifts all fields after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct DP_PARTICLE_SYSTEM_INFO
    {
        public uint dwSerialNumberBox;
        public ushort wFirmwareVersionBox;
        public TDATE tFirmwareBuildDateBox;
        public TDATE tDateLastServiceBox;
        public uint dwSerialNumberProbe;
        public ushort wFirmwareVersionProbe;
        public TDATE tFirmwareBuildDateProbe;
        public TDATE tDateLastServiceProbe;
        public uint dwSerialNumberQuarzModul;
        public ushort wCalculationBaseRevisionBox;
        public TDATE tCalculationBaseDateBox;
        public ushort wCalculationBaseRevisionProbe;
        public TDATE tCalculationBaseDateProbe;
        public ushort wCalculationBaseRevisionAnalyzer;
        public TDATE tCalculationBaseDateAnalyzer;
        public float fParticleMassUncertainty_95;
        public float fParticleCOUncertainty_95;
    }
}
