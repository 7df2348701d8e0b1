/* Native structures and numbers of the 2010-family instrument libraries, as the drivers
   (ElnoRex.Obbera350_2010) declare them: Sequential, Pack=1, strings UTF-16 (uint16_t[N]).
   Part of the stand-in for obbera3XXE/obbera3XXT/obberaEmUSB/obberaRS232 (stubs/native). */
#ifndef OBBERA350_TYPES_H
#define OBBERA350_TYPES_H
#include <stdint.h>
#pragma pack(push, 1)
typedef union { float fValue; uint32_t dwError; } UFLOATINT;
typedef struct { int32_t dwLowDateTime; int32_t dwHighDateTime; } FILETIME_;
typedef struct {
    uint8_t byChannelNr;
    uint32_t dwIdent;
    float fInMin;
    float fInMax;
} ANALOGBOX_CHANNEL;
typedef struct {
    uint16_t wManufacturerAccess;
    uint16_t wRemainingCapacityAlarm;
    uint16_t wRemainingTimeAlarm;
    uint16_t wBatteryMode;
    uint16_t wAtRate;
    uint16_t wAtRateTimeToFull;
    uint16_t wAtRateTimeToEmpty;
    uint16_t wAtRateOK;
    uint16_t wTemperature;
    uint16_t wVoltage;
    uint16_t wCurrent;
    uint16_t wAverageCurrent;
    uint16_t wMaxError;
    uint16_t wRelativeStateOfCharge;
    uint16_t wAbsoluteStateOfCharge;
    uint16_t wRemainingCapacity;
    uint16_t wFullChargeCapacity;
    uint16_t wRunTimeToEmpty;
    uint16_t wAverageTimeToEmpty;
    uint16_t wAverageTimeToFull;
    uint16_t wChargingCurrent;
    uint16_t wChargingVoltage;
    uint16_t wBatteryStatus;
    uint16_t wCycleCount;
    uint16_t wDesignCapacity;
    uint16_t wDesignVoltage;
    uint16_t wSpecificationInfo;
    uint16_t wSerialNumber;
    uint16_t wPackStatusAndConfig;
    uint16_t wVCELL4;
    uint16_t wVCELL3;
    uint16_t wVCELL2;
    uint16_t wVCELL1;
    uint16_t wVPACK;
    uint16_t wAFEData;
} BATTINFO;
typedef struct { uint8_t unused; } BLUETOOTHMODULINFO;
typedef struct { uint8_t unused; } CHANGELISTELEMENT_1;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    uint16_t ecBurnerBrand[21];
    uint16_t ecBurnerModel[21];
} DP_MEASPLACE_EXTRAS_BURNER;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    uint16_t ecEngineType[21];
    float fPower;
} DP_MEASPLACE_EXTRAS_ENGINE;
typedef struct {
    uint32_t dwMemId;
    uint16_t wItemSize;
} TMEASEXTRAS;
typedef struct {
    TMEASEXTRAS tMeasExtra;
    uint16_t ecCounterNr[21];
    uint16_t ecName[21];
} TEQUIPMENTDATAEXTRAS;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    TEQUIPMENTDATAEXTRAS stEquipmentDataExtras;
} DP_MEASPLACE_EXTRAS_EQUIPMENT;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    TEQUIPMENTDATAEXTRAS stEquipmentDataExtras;
} DP_MEASPLACE_EXTRAS_EQUIP_NEW;
typedef struct {
    uint16_t wYear;
    uint8_t byMonth;
    uint8_t byDay;
} TDATE;
typedef struct {
    TMEASEXTRAS tMeasExtra;
    uint8_t byBoilerType;
    uint8_t bySmokeOutletType;
    float fPower;
    uint16_t ecBoilerBrand[21];
    uint16_t ecBoilerModel[21];
    uint16_t ecSerialNumber[21];
    uint16_t ecBurnerBrand[21];
    uint16_t ecBurnerModel[21];
    uint16_t ecInjectorType[21];
    TDATE tStartUpBoiler;
    TDATE tStartUpBurner;
    TDATE tLastService;
    TDATE tLastChimneyVisit;
    uint8_t byAdditionalData1;
    uint8_t byAdditionalData2;
    uint8_t byAdditionalData3;
    uint8_t byAdditionalData4;
    uint8_t byAdditionalData5;
    uint8_t byAdditionalData6;
} TPROTOEXTRA_FRENCH_MPL;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    TPROTOEXTRA_FRENCH_MPL stFrenchMeasPlaceDataExtras;
} DP_MEASPLACE_EXTRAS_FRENCH;
typedef struct {
    uint32_t dwSerialNumberBox;
    uint16_t wFirmwareVersionBox;
    TDATE tFirmwareBuildDateBox;
    TDATE tDateLastServiceBox;
    uint32_t dwSerialNumberProbe;
    uint16_t wFirmwareVersionProbe;
    TDATE tFirmwareBuildDateProbe;
    TDATE tDateLastServiceProbe;
    uint32_t dwSerialNumberQuarzModul;
    uint16_t wCalculationBaseRevisionBox;
    TDATE tCalculationBaseDateBox;
    uint16_t wCalculationBaseRevisionProbe;
    TDATE tCalculationBaseDateProbe;
    uint16_t wCalculationBaseRevisionAnalyzer;
    TDATE tCalculationBaseDateAnalyzer;
    float fParticleMassUncertainty_95;
    float fParticleCOUncertainty_95;
} DP_PARTICLE_SYSTEM_INFO;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    uint32_t dwProtNr;
} FILEPOSINFO;
typedef struct {
    uint8_t byType;
    FILEPOSINFO stFilePosInfo;
} FILEPOSINFOADD;
typedef struct {
    FILEPOSINFO stFilePosInfo;
    uint32_t dwExtraID;
} FILEPOSINFOEXTRA;
typedef struct { uint8_t unused; } FIRMWARE_FILE;
typedef struct {
    uint32_t dwFolderNr;
    uint16_t ecFolderName[21];
    uint16_t ecContactName[21];
    uint16_t ecStreet[21];
    uint16_t ecZIPCode[11];
    uint16_t ecCity[21];
} FOLDERINFO;
typedef struct {
    FOLDERINFO folderInfo;
    uint16_t ecCustomerFirstName[21];
    uint16_t ecCustomerLastName[21];
    uint16_t ecCountry[21];
    uint16_t ecPhoneNumber[21];
    uint16_t ecEmail[71];
} FOLDERINFO2S;
typedef struct {
    uint8_t byType;
} GSREG_ALIGNINIT_REG;
typedef struct {
    uint8_t byClass;
    uint16_t wYear;
    uint8_t byMonth;
    uint8_t byDay;
    uint32_t dwDeviceID;
    uint32_t dwDeviceSN;
    float fFlow;
    float fPressure;
} GSREG_ALIGNSAVE_REG;
typedef struct {
    uint8_t byChan;
    uint8_t byIndex;
    float fRawTgtVal;
    float fNormTgtVal;
} GSREG_ALIGNSET_REG;
typedef struct {
    uint8_t byCategory;
    uint8_t bySection;
    uint8_t byNumber;
} LOGENTRY;
typedef struct {
    uint8_t byHour;
    uint8_t byMin;
    uint8_t bySec;
} TTIME;
typedef struct {
    TDATE tDate;
    TTIME tTime;
} TDATETIME;
typedef struct {
    LOGENTRY logEntry;
    uint16_t wErrorIndex;
    uint8_t bySlotNr;
    uint32_t dwSensType;
    uint8_t byAddDataID;
    TDATETIME tDateTime;
} LOGENTRYSET;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    int8_t eApplication;
    uint16_t ecName[21];
} TMEASPLACEHEADER;
typedef struct {
    UFLOATINT Value;
    int8_t byExp;
    uint16_t wUnit;
} TMEASVALUE;
typedef struct {
    uint8_t byTubeType;
    TMEASVALUE tVal1;
    TMEASVALUE tVal2;
} TMEASPLACEDIMENSIONS;
typedef struct {
    uint8_t bySystemType;
    uint16_t fuelID;
    float fKFactor;
    TMEASVALUE tPitotTubeFactor;
    TMEASVALUE tVLTemp;
    TMEASVALUE tVLHumidity;
    TMEASVALUE tVLDewPoint;
    TMEASVALUE tPressureAbs;
    TMEASVALUE tPressureBarom;
    TMEASVALUE tPressureDiff;
    TMEASVALUE tAltitude;
} TMEASPARAMS;
typedef struct {
    TMEASPLACEHEADER stMeasPlaceHeader;
    TMEASPLACEDIMENSIONS stDimensions;
    TMEASPARAMS stMeasParams;
} MEASPLACEINFO;
typedef struct {
    MEASPLACEINFO stMeasPlaceInfo;
    uint16_t ecName[21];
    TPROTOEXTRA_FRENCH_MPL stFrenchMeasPlaceDataExtras;
    uint32_t dwExtraDataFlags;
} MEASPLACEINFO2S;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
} MEASPLACEPOS;
typedef struct {
    uint8_t byMeasState;
    uint8_t byMeasProgState;
    uint32_t dwCurrentValue;
    uint32_t dwMaxValue;
} MEAS_STATUS;
typedef struct {
    uint8_t bCapacity;
    uint8_t bCharging;
} TACCUINFO;
typedef struct {
    TDATE fCalibrDate;
    float fCalibrSoll;
    float fCalibrIst;
} TCALIBRATIONDATA;
typedef struct {
    uint8_t bySlotNr;
    uint32_t dwCellType;
    uint32_t dwSerialNr;
    uint16_t wUnit;
    int8_t byExp;
} TCELLDATA;
typedef struct {
    uint32_t dwIdent;
    uint8_t byCon;
} TCHANNELINFO;
typedef struct {
    float fAct;
    float fMax;
} TCUTOFFLEVELS;
typedef struct {
    uint8_t byID;
    uint8_t deviceType;
} TDEVICETYPE;
typedef struct {
    uint16_t szDeviceIdentNumber[21];
} TDEVICE_IDENTIFY_NUMBER;
typedef struct { uint8_t unused; } TFUEL;
typedef struct {
    uint16_t wFuelID;
    uint8_t byFuelType;
    uint8_t byUserFuel;
    uint8_t byLossCoeffType;
    uint8_t byParticle;
    float fO2Ref;
    float fCO2Max;
    float fO2RefDef;
    float fCO2MaxDef;
    float fCoeff[16];
} TFUELFIX;
typedef struct {
    uint8_t byMeasType;
    uint32_t dwCounter;
} TMEASCACHE_VALUES;
typedef struct {
    TMEASEXTRAS tMeasExtra;
    uint16_t ecComment[161];
} TMEASPLACEEXTRA_COMMENT;
typedef struct {
    uint32_t dwFolderNr;
    uint32_t dwMeasPlaceNr;
    TMEASPLACEEXTRA_COMMENT tMeasplaceExtraComment;
} TMEASPLACEEXTRA_COMMENTANDPOS;
typedef struct {
    uint16_t szProgName[21];
    uint8_t byProgSubType;
    uint32_t dwRampUpPhase;
    uint32_t dwTestDataPhase;
    uint32_t dwTestDataRate;
} TMEASPROGSETTINGS;
typedef struct {
    uint16_t szProgName[21];
    uint8_t byProgSubType;
    uint32_t dwRampUpPhase;
    uint32_t dwTestDataPhase;
    uint32_t dwTestDataRate;
} TMEASPROGSETTINGS330i300;
typedef struct {
    FILEPOSINFO tFilePosInfo;
    uint32_t dwOffset;
    uint32_t dwNumMeasurements;
    uint32_t dwStepSize;
} TMEASVALSREAD;
typedef struct {
    uint32_t dwIdent;
    uint16_t wUnit;
    int8_t byExp;
    int8_t byFlags;
    float fMeanVal;
} TMEMCHAN;
typedef struct {
    FILEPOSINFO stFilePosInfo;
    uint8_t byProtType;
    uint8_t bySubProtType;
    FILETIME_ StartTime;
    FILETIME_ EndTime;
    uint8_t byNumChannels;
    uint32_t dwNumVal;
    uint32_t dwCycle;
    uint16_t fuelID;
    uint32_t dwAddProtDataLength;
} TMEMPROT;
typedef struct { uint8_t unused; } TMEMREADWRITE;
typedef struct {
    TCHANNELINFO ChannelInfo;
    TMEASVALUE MeasValue;
} TOUTCHANNEL;
typedef struct { uint8_t unused; } TPARTICLEDATA;
typedef struct { uint8_t unused; } TPROTIDLIST;
typedef struct {
    uint8_t byBeforeAfterCat;
    uint32_t dwSerialNumber;
    FILEPOSINFO protoID;
} TPROTOEXTRA_BEFOREAFTERCAT;
typedef struct {
    uint32_t dwFlags;
    float fCOAmb;
    float fInjectorPressure;
    float fPower;
    float fPowerOptimal;
    float fSmokeNumber;
    TMEASVALUE tDraft;
} TPROTOEXTRA_FRENCH_PRT;
typedef struct {
    uint16_t ecCounter[21];
    uint16_t ecNumber[21];
    uint16_t ecFacility[21];
    uint16_t ecInspector[21];
} TPROTOEXTRA_LEAKVOLUME;
typedef struct {
    uint16_t ecCounter[21];
    uint16_t ecNumber[21];
    uint16_t ecFacility[21];
    uint16_t ecInspector[21];
} TPROTOEXTRA_LEAKVOLUME_NEW;
typedef struct {
    uint32_t dwSerialNumber_Box;
    uint32_t dwSerialNumber_Probe;
    uint16_t wFirmwareVersion_Box;
    uint16_t wFirmwareVersion_Probe;
    TDATE tLastServiceBox;
    TDATE tLastServiceProbe;
    float fCOUncertainty95;
    float fMassUncertainty95;
} TPROTOEXTRA_PARTICLE;
typedef struct {
    TCHANNELINFO tChannelInfo;
    TMEASVALUE tMeasValue;
    float fDilutionFactor;
} TVIEWVALUE;
typedef struct {
    uint16_t wMeasType;
    TVIEWVALUE tStartPressure;
    TVIEWVALUE tEndPressure;
    TVIEWVALUE tDeltaPressure;
    TVIEWVALUE tLeakrate;
    TVIEWVALUE tLeakrateNorm;
} TPROTOEXTRA_T324;
typedef struct {
    uint8_t bMainPump;
    uint8_t bDilutionPump;
} TPUMPINFO;
typedef struct {
    uint32_t dwCellID;
    int8_t byCalMode;
    TCALIBRATIONDATA tCalData;
} TSENSORRECALDATA;
typedef struct { uint8_t unused; } TTESTCALC_QANET;
typedef struct { uint8_t unused; } TVIEWVALUELIST;
typedef struct { uint8_t unused; } TVIEW_LIST_APP_1;
typedef struct {
    uint32_t dwViewIdent;
    uint16_t wViewUnit;
    int8_t ViewType;
} TVIEW_PARAM;
#pragma pack(pop)
#endif
