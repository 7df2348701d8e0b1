/* Stand-in for the 2010-family instrument libraries: every call of obbera3XXE, obbera3XXT,
 obberaEmUSB and obberaRS232 that the drivers declare. Those that the simulated instruments
 answer are written in the other files of libobbera2010.so and take the place of these weak
 ones; the rest answer E_NOTIMPL (the driver reports "function not available"). */
#include "obbera2010.h"

#define UNSUPPORTED __attribute__((weak))

UNSUPPORTED int32_t OBBERA350SPI_GetDateTime(uint32_t uDeviceID, TDATETIME *dt) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetDateTime(uint32_t uDeviceID, TDATETIME dt) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLanguage(uint32_t uDeviceID, uint16_t *usLanguageID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetLanguage(uint32_t uDeviceID, uint16_t usLanguageID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCountry(uint32_t uDeviceID, uint16_t *usCountryID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCountry(uint32_t uDeviceID, uint16_t usCountryID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFirmwareVersion(uint32_t uDeviceID, uint16_t *usVersion) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFirmwareDate(uint32_t uDeviceID, TDATE *date) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLastServiceDate(uint32_t uDeviceID, TDATE *date) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetOptionProduction(uint32_t uDeviceID, uint32_t *dwProductionCode) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDirtyBits(uint32_t uDeviceID, uint32_t *dwDirtyBits) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPossibleCountries(uint32_t uDeviceID, uint32_t *dwCountries, void *wCountryList, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetViewList(uint32_t uDeviceID, uint16_t wMeasurementIDIn, uint16_t *wMeasurementIDOut, uint8_t *bIsPossibleToSav, uint16_t *wNumOfViews, uint16_t *wMaxNumOfViews, void *tViewParam, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetViewList(uint32_t uDeviceID, uint16_t wMeasurementID, uint8_t bChangeable, uint16_t wNumOfViews, uint16_t wMaxNumOfViews, void *tViewParam, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPossibleViewIdents(uint32_t uDeviceID, uint16_t wMeasurementID, void *dwViewIdents, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumPossibleViewIdents(uint32_t uDeviceID, uint16_t wMeasurementID, uint8_t *wCountViewIdents) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetViewIdentRelationshipList(uint32_t uDeviceID, uint32_t dwViewIdent, void *dwRelatedViewIdents, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumRelationshipIdents(uint32_t uDeviceID, uint32_t dwViewIdent, uint16_t *bCountViewIdents) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumPossibleUnitsOfIdent(uint32_t uDeviceID, uint32_t dwIdent, uint8_t *bCountUnits) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPossibleViewUnits(uint32_t uDeviceID, uint32_t dwIdent, void *wUnitList, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAppFuelData(uint32_t uDeviceID, uint16_t wActFuelID, TFUELFIX *tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAppFuelData(uint32_t uDeviceID, TFUELFIX tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDefaultFuelCoeffs(uint32_t uDeviceID, uint16_t wFuelID, TFUELFIX *tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetActiveFuelID(uint32_t uDeviceID, uint16_t *wFuelID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetActiveFuelID(uint32_t uDeviceID, uint16_t wFuelID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumAppFuels(uint32_t uDeviceID, int8_t bApplication, uint8_t *bCountFuels) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFuelList(uint32_t uDeviceID, int8_t bApplication, uint32_t *wCountFuels, void *wListFuelIDs, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetUserFuelText(uint32_t uDeviceID, uint16_t wFuelID, int8_t bApplication, void *szFuelText, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetUserFuelText(uint32_t uDeviceID, uint16_t wFuelID, int8_t bApplication, void *szFuelText, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetOperatingHoursPump(uint32_t uDeviceID, float *fOperatingHours) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetRemoveFolder(uint32_t uDeviceID, int8_t bRemoveOperation, uint32_t dwFolderID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetRemoveMeasplace(uint32_t uDeviceID, int8_t bRemoveOperation, uint32_t dwFolderID, uint32_t dwMeasplaceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetChangeList(uint32_t uDeviceID, void *tChangeList, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFolder(uint32_t uDeviceID, uint32_t dwFolder, FOLDERINFO *tFolderInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFolder(uint32_t uDeviceID, FOLDERINFO tFolderInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCreateFolder(uint32_t uDeviceID, FOLDERINFO tFolderInfo, uint32_t *dwFolderID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetActiveFolder(uint32_t uDeviceID, uint32_t *dwFolderID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasPlace(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID, MEASPLACEINFO *tMeasPlaceInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasPlace(uint32_t uDeviceID, MEASPLACEINFO tMeasPlaceInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCreateMeasPlace(uint32_t uDeviceID, MEASPLACEINFO tMeasPlaceInfo, uint32_t *dwMeasPlaceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetRemoveProtocol(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBluetoothAddress(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szBDAddress, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPrintText(uint32_t uDeviceID, uint8_t bPrinterType, uint16_t wSizeOfText, void *szText, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAccuInfo(uint32_t uDeviceID, TACCUINFO *tAccuInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDilutionFactor(uint32_t uDeviceID, uint8_t *bDilutionFactor) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetDilutionFactor(uint32_t uDeviceID, uint8_t bDilutionFactor) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumDilutionFactors(uint32_t uDeviceID, uint8_t *bCountFactors) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDilutionFactorList(uint32_t uDeviceID, void *bPossibleDilutionFactors, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetVorKatBox(uint32_t uDeviceID, uint8_t *bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetVorKatBox(uint32_t uDeviceID, uint8_t bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNachKatBox(uint32_t uDeviceID, uint8_t *bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetNachKatBox(uint32_t uDeviceID, uint8_t bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFuelText(uint32_t uDeviceID, uint16_t wFuelID, uint32_t dwLengthText, void *szFuelID, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFuelText(uint32_t uDeviceID, uint16_t wFuelID, uint32_t *dwStringLength, uint16_t *szFuelText, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPumpInfo(uint32_t uDeviceID, TPUMPINFO *tPumpInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDeviceName(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szName, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetDeviceName(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szName) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPassword(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szPassword, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPassword(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szPassword) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadProtHeader(uint32_t uDeviceID, FILEPOSINFOADD tFilePosInfoAdd, TMEMPROT *tMemProt) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadMeasplace(uint32_t uDeviceID, int8_t WhichFile, uint32_t dwFolderID, MEASPLACEINFO *tMeasPlaceInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadFolder(uint32_t uDeviceID, int8_t WhichFile, FOLDERINFO *tFolderInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCanID(uint32_t uDeviceID, uint8_t byCanID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCanID(uint32_t uDeviceID, uint8_t *byCanID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetActiveElements(uint32_t uDeviceID, FILEPOSINFO *tFileposInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumConnectedCells(uint32_t uDeviceID, uint8_t *byCountCells) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorDatabyIndex(uint32_t uDeviceID, uint8_t byIndex, TCELLDATA *tCellData) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorRecalDatalist(uint32_t uDeviceID, uint32_t dwCellID, uint16_t *wCalibs, void *tCalibrationData, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorRecalValue(uint32_t uDeviceID, uint8_t byDilution, uint32_t dwCellID, TOUTCHANNEL *tOutChannel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSensorRecalData(uint32_t uDeviceID, TSENSORRECALDATA tSensorCalData) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorCutoffLevel(uint32_t uDeviceID, uint32_t dwCellID, TCUTOFFLEVELS *tCutoffLevels) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSensorCutoffLevel(uint32_t uDeviceID, uint32_t dwCellID, float fCutoffLevel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorPPMHour(uint32_t uDeviceID, uint32_t dwCellID, uint32_t *dwPpmHors) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorFilterInfo(uint32_t uDeviceID, uint32_t dwCellID, float *fFIlterLifeTime, float *fFilterRemaining, uint8_t *byResetAllowed) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCurrentMeasProgState(uint32_t uDeviceID, int8_t *eMeasProgState) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetStartMeasProg(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetStopMeasProg(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetActiveMeasProg(uint32_t uDeviceID, uint8_t *byMeasProg) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetActiveMeasProg(uint32_t uDeviceID, uint8_t byMeasProg) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasProgSettings(uint32_t uDeviceID, uint8_t byMeasProg, TMEASPROGSETTINGS *tMeasProgSettings) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasProgSettings(uint32_t uDeviceID, TMEASPROGSETTINGS tMeasProgSettings) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetActMeasState(uint32_t uDeviceID, int8_t eState) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSensorMemoryContent(uint32_t uDeviceID, uint8_t byRW, uint8_t byMem, uint32_t dwAddress, uint32_t dwCount, void *byData, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorMemoryContent(uint32_t uDeviceID, TMEMREADWRITE tMemReadWrite, uint32_t *dwNumBytesRead, void *bySensorData, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPumpControl(uint32_t uDeviceID, int8_t eControl, int8_t eOnOff, uint8_t byOptData) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetActiveMeasplace(uint32_t uDeviceID, uint32_t *dwMeasplaceID, uint32_t *dwFolderID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetActiveMeasplace(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhysvalBaseunitsInfo(uint32_t uDeviceID, uint32_t dwViewIdent, uint16_t *wActualUnit) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPumpFlow(uint32_t uDeviceID, TVIEWVALUE *fFlow) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetViewIdentValue(uint32_t uDeviceID, uint32_t dwViewIdent, uint64_t tMeasValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCANBaudrate(uint32_t uDeviceID, int8_t *tCANBusLength) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCANBaudrate(uint32_t uDeviceID, int8_t tCanBusLength) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCANID(uint32_t uDeviceID, uint8_t byCanID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAnaMem(uint32_t uDeviceID, uint8_t *bIndentical) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAnaMem(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadPrintText(uint32_t uDeviceID, int8_t bPrintText, uint32_t *dwLength, uint16_t *szText, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetLoadPrintText(uint32_t uDeviceID, int8_t bPrintText, uint32_t dwLength, const uint16_t *szText) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasprogIDList(uint32_t uDeviceID, uint8_t *bCountPgms, void *byMeasprogIDs, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolHeader(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, TMEMPROT *tTMemProt) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolExtras(uint32_t uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, void *tMeasExtras, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolExtraIDList(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, uint32_t *dwNumOfIDs, void *dwIDArray, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolChans(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, void *tMemChannels, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolMeasVals(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, void *fData, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumStoredBoxes(uint32_t uDeviceID, uint8_t *bCount) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetStoredBoxesList(uint32_t uDeviceID, void *dwListBoxes, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSelectedStoredBox(uint32_t uDeviceID, uint32_t *dwSelectBoxSN) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSelectedStoredBox(uint32_t uDeviceID, uint32_t dwStoredBoxSN) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDeviceType(uint32_t uDeviceID, int8_t *eDeviceType) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSensorPPMHour(uint32_t uDeviceID, uint32_t dwCellID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDeviceOptions(uint32_t uDeviceID, uint32_t *dwOptions) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetUSB_MSD(uint32_t uDeviceID, uint8_t bActivateMSD, uint8_t bPermanent) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetValveFreshAir(uint32_t uDeviceID, uint8_t bSet) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetValveFreshAir(uint32_t uDeviceID, uint8_t *bSet) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetQAVersion(uint32_t uDeviceID, uint16_t *wVersion) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetQADate(uint32_t uDeviceID, TDATE *tDate) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAssignedMeasBox(uint32_t uDeviceID, uint8_t byBoxId) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAnalogChannel(uint32_t uDeviceID, uint8_t byChannelNr, ANALOGBOX_CHANNEL *byAnaChan) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAnalogChannel(uint32_t uDeviceID, ANALOGBOX_CHANNEL byAnaChan) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAnalogScale(uint32_t uDeviceID, uint8_t byChannelNr, float fOutMin, float fOutMax) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAnalogScale(uint32_t uDeviceID, uint8_t byChannelNr, float *fOutMin, float *fOutMax) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLeakageTestThreshold(uint32_t uDeviceID, float *fFlow) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceEngineExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, DP_MEASPLACE_EXTRAS_ENGINE *tMeasPlaceExtrasEngine) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceEngineExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_ENGINE tMeasPlaceExtrasEngine) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceBurnerExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, DP_MEASPLACE_EXTRAS_BURNER *tMeasplaceExtrasBurner) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceBurnerExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_BURNER tMeasplaceExtrasBurner) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPossibleLanguages(uint32_t uDeviceID, uint16_t wCountryID, uint32_t *dwNumLanguages, void *wLanguageList, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAnalogPDO(uint32_t uDeviceID, uint8_t byChannel, uint16_t *wPDO) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAnalogPDO(uint32_t uDeviceID, uint8_t byChannel, uint16_t wPDO) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetQAUncertainty(uint32_t uDeviceID, float *fQAUncertainty) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetQALastInspection(uint32_t uDeviceID, TDATE *tQALastInspection) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSmokePumpNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szSmokePumpNr, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSmokePumpNumber(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szSmokePumpNr) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDateTimeLock(uint32_t uDeviceID, uint8_t *bDateTimeLock) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetDateTimeLock(uint32_t uDeviceID, uint8_t bDateTimeLock) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasProgUserGoOn(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasCacheCounter(uint32_t uDeviceID, uint8_t *byCounter) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasCacheNumberOfValues(uint32_t uDeviceID, uint8_t byID, uint8_t *byCounter) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasCacheValues(uint32_t uDeviceID, uint8_t byID, TMEASCACHE_VALUES *tMeasCachevalue, void *vecViewValues, uint32_t uMaxLengthOutSpec) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBluetoothVersion(uint32_t uDeviceID, uint8_t *byBTVersion) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetBeforeAfterCatExtras(uint32_t uDeviceID, TMEASEXTRAS tMeasExtras, TPROTOEXTRA_BEFOREAFTERCAT tProtoextraBeforeAfterCat) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetChangeListNumEntries(uint32_t uDeviceID, uint32_t *dwNumEntries) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolMeasValsSpecial(uint32_t uDeviceID, TMEASVALSREAD tMeasValsRead, void *pfValues, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetLogEntry(uint32_t uDeviceID, uint16_t wLogMsgCode, uint8_t byConfirmType, uint8_t byDummy) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDefaultMeasPlace(uint32_t uDeviceID, MEASPLACEINFO *tMeasPlaceInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetBluetoothActive(uint32_t uDeviceID, uint8_t bBluetoothActive) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBluetoothActive(uint32_t uDeviceID, uint8_t *bBluetoothActive) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetViewValue(uint32_t uDeviceID, TVIEWVALUE tViewValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProbeTemperature(uint32_t uDeviceID, TVIEWVALUE *tProbeTemperature) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBoxConnected(uint32_t uDeviceID, uint8_t *bBoxConnected) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetParticleDataFuel(uint32_t uDeviceID, TPARTICLEDATA *tParticleData) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCountryLanguage(uint32_t uDeviceID, uint16_t wAreaCountryID, uint16_t wLanguageID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetRestartCAN(uint32_t uDeviceID, uint8_t byCanID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFuelCoeffO2Ref330(uint32_t uDeviceID, TMEASVALUE *byO2RefValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFuelCoeffO2Ref330(uint32_t uDeviceID, uint64_t byO2RefValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFuelCoeffO2Ref(uint32_t uDeviceID, TMEASVALUE *byO2RefValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFuelCoeffO2Ref(uint32_t uDeviceID, uint64_t byO2RefValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetParticleDataFuel(uint32_t uDeviceID, TPARTICLEDATA tParticleData) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolExtrasHuge(uint32_t uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, void *tMeasExtras, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceEquipmentExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, DP_MEASPLACE_EXTRAS_EQUIPMENT *tMeasplaceExtrasEquipment) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceEquipmentExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_EQUIPMENT tMeasplaceExtrasEquipment) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSensorNegativeValues(uint32_t uDeviceID, uint8_t *bSensorNegativeValuesOnOff) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSensorNegativeValues(uint32_t uDeviceID, uint8_t bSensorNegativeValuesOnOff) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetAppTestgasData(uint32_t uDeviceID, uint16_t wFuelID, TFUEL *tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAppTestgasData(uint32_t uDeviceID, TFUEL tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDefaultTestgasParam(uint32_t uDeviceID, uint16_t wFuelID, TFUEL *tFuel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSetAction(uint32_t uDeviceID, uint8_t bAction, uint8_t byActionType) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNOxFlag(uint32_t uDeviceID, uint8_t *bNOxFlag) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCtrlApp(uint32_t uDeviceID, uint8_t *byCtrlMaiApp) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceFrenchExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, DP_MEASPLACE_EXTRAS_FRENCH *tMeasplaceExtrasEquipment) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceFrenchExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_FRENCH tMeasplaceExtrasFrench) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasProgRestart(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasProgResetState(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasProgDevicePrepared(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDeviceIdentNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szDevIdentNumber, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetForceMeasValueUpdate(uint32_t uDeviceID, uint8_t bForceUpdate) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolExtras_1(uint32_t uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, uint16_t *wLength, void *vecExtraData, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetForceVtMeasValueUpdate(uint32_t uDeviceID, uint8_t bForceUpdate) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtIdList(uint32_t uDeviceID, uint32_t dwFromPos, uint32_t dwToPos, TPROTIDLIST *tProtIdList, void *vecProtIdTime, uint32_t uMaxLengthOutSpec) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumProtIdList(uint32_t uDeviceID, uint32_t *dwNumProtId) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSyncStatus(uint32_t uDeviceID, uint32_t dwSyncID, uint8_t *bySyncStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSyncDone(uint32_t uDeviceID, uint32_t dwSyncID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetChangeList_1(uint32_t uDeviceID, CHANGELISTELEMENT_1 *ChangeList, void *vecElements, uint32_t uMaxLengthOutSpec) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetRemoveProtocolList(uint32_t uDeviceID, void *vecRemoveProtId, uint32_t uMaxLengthIn) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetTestCalculation_qANet(uint32_t uDeviceID, TTESTCALC_QANET tTestCalcValues_qANet, float *fValue_qANet) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNOxFlag_1(uint32_t uDeviceID, uint8_t *bNOxFlag) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetLastGasPathCheck(uint32_t uDeviceID, TDATE tLastGasPathCheck) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLastGasPathCheck(uint32_t uDeviceID, TDATE *tLastGasPathCheck) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCellChanged(uint32_t uDeviceID, uint8_t *bCellChanged) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetViewList_1(uint32_t uDeviceID, uint16_t wMeasurementIDIn, TVIEW_LIST_APP_1 *tViewListApp, void *vecViewParams, uint32_t uMaxLengthOutSpec) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetViewList_1(uint32_t uDeviceID, TVIEW_LIST_APP_1 tViewListApp) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetTestCalculation(uint32_t uDeviceID, uint8_t byTestOnOff, uint8_t byTestDataSet) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBluetoothModuleInfo(uint32_t uDeviceID, BLUETOOTHMODULINFO *tBluetoothModuleInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMinLastInspDate(uint32_t uDeviceID, TDATE tLastInspection) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMinLastInspDate(uint32_t uDeviceID, TDATE *tLastInspection) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetInspektorNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szMINInspNr, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetInspektorNumber(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szInspNr) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDevIdentNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szDevIdentNr, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhoneSerialNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPhoneSerialNumber(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szString) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhoneAndroidVersion(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPhoneAndroidVersion(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szString) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhoneAppVersion(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPhoneAppVersion(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szString) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhoneBatteryLevel(uint32_t uDeviceID, uint8_t *byBatLevel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPhoneBatteryLevel(uint32_t uDeviceID, uint8_t byBatLevel) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSystemBatteryStatus(uint32_t uDeviceID, uint8_t *byBatLevel, uint8_t *byChargingState) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFolder2s(uint32_t uDeviceID, uint32_t dwFolder, FOLDERINFO2S *tFolderInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFolder2s(uint32_t uDeviceID, FOLDERINFO2S tFolderInfo) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadFolder2s(uint32_t uDeviceID, int8_t WhichFile, FOLDERINFO2S *tFolderInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCreateFolder2s(uint32_t uDeviceID, FOLDERINFO2S tFolderInfo2s, uint32_t *dwFolderID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasPlace2s(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID, MEASPLACEINFO2S *tMeasPlaceInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCreateMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s, uint32_t *dwMeasPlaceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDefaultMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S *tMeasPlaceInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLoadMeasplace2s(uint32_t uDeviceID, int8_t WhichFile, uint32_t dwFolderID, MEASPLACEINFO2S *tMeasPlaceInfo2s) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFirmwareFile(uint32_t uDeviceID, FIRMWARE_FILE tFirmwareFile) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetFirmwareFile(uint32_t uDeviceID, uint32_t dwBlockNumber, FIRMWARE_FILE *tFirmwareFile) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPrepareDeviceZeroingInfoFlag(uint32_t uDeviceID, uint8_t *bPrepareZeroing) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetActivateStandbyMode(uint32_t uDeviceID, uint8_t byMode) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceCommentExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, TMEASPLACEEXTRA_COMMENTANDPOS *tMeasplaceExtrasCommentAndPos) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceCommentExtras(uint32_t uDeviceID, TMEASPLACEEXTRA_COMMENTANDPOS tMeasplaceExtrasCommentAndPos) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetReadyStatus(uint32_t uDeviceID, uint8_t *bReadyStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasProgSettings330i300(uint32_t uDeviceID, uint8_t byMeasProg, TMEASPROGSETTINGS330i300 *tMeasProgSettings) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetPhoneDataSyncDone(uint32_t uDeviceID, uint8_t *bSyncDone) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetPhoneDataSyncDone(uint32_t uDeviceID, uint8_t byDummy) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetTotalOperatingHoursPump(uint32_t uDeviceID, int8_t eControl, float *fOperatingHours) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetAllUserViewsInListToDefault(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetEnableVtEqualsAtMode(uint32_t uDeviceID, uint8_t bEnable) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetProtocolMemoryLimits(uint32_t uDeviceID, uint32_t *dwWarningLimit, uint32_t *dwErrorLimit) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetProcessProtocolAutoArchiving(uint32_t uDeviceID, uint8_t bStart) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasplaceEquipmentExtrasNew(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, DP_MEASPLACE_EXTRAS_EQUIP_NEW *tMeasplaceExtrasEquipment) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasplaceEquipmentExtrasNew(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_EQUIP_NEW tMeasplaceExtrasEquipment) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetFirmwareBtGateway(uint32_t uDeviceID, FIRMWARE_FILE tFirmwareFile) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSerialNumberBox(uint32_t uDeviceID, uint32_t *dwSerialNumber) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSelectedBox(uint32_t uDeviceID, uint8_t *bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetSelectedBox(uint32_t uDeviceID, uint8_t bBox) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBoxListCount(uint32_t uDeviceID, uint8_t *bCount) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetApplication(uint32_t uDeviceID, int8_t *bApplication) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetApplication(uint32_t uDeviceID, int8_t bApplication) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNO2Addition(uint32_t uDeviceID, TMEASVALUE *measValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetNO2Addition(uint32_t uDeviceID, uint64_t measValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetO2Ref(uint32_t uDeviceID, TMEASVALUE *measValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetO2Ref(uint32_t uDeviceID, uint64_t measValue) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCurrentMeasurement(uint32_t uDeviceID, uint8_t *bActualMesssType) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetCurrentMeasurement(uint32_t uDeviceID, uint8_t bActualMesssType) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetDeviceMode(uint32_t uDeviceID, int8_t *eDeviceMode) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetDeviceMode(uint32_t uDeviceID, int8_t eDeviceMode) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetNumberOfCurrentViewValues(uint32_t uDeviceID, int8_t bFilter, uint16_t *wCountMeasureValues) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetBoxList(uint32_t uDeviceID, uint8_t *bCountBoxes, void *tDeviceType, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetCurrentViewValues(uint32_t uDeviceID, int8_t bFilter, TVIEWVALUELIST *tViewValueList, void *vecViewValues, uint32_t uMaxLengthOutSpec) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasAddProbeStatus(uint32_t uDeviceID, MEAS_STATUS *tMeasStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasPressureStatus(uint32_t uDeviceID, MEAS_STATUS *tMeasStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetMeasStatus(uint32_t uDeviceID, MEAS_STATUS tMeasStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetMeasStatus(uint32_t uDeviceID, MEAS_STATUS *tMeasStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetShutdown(uint32_t uDeviceID, uint8_t byState) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLogEntries(uint32_t uDeviceID, uint8_t byFilter, uint8_t *byNumEntries, void *tLogEntrySet, uint32_t uMaxLengthOut) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSystemStatus(uint32_t uDeviceID, int8_t *bSysStatus) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSystemState(uint32_t uDeviceID, uint8_t *bySystemState) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTOEMUSB_GetNumberOfDevices(uint16_t usVendorID, uint32_t *puDevices) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTOEMUSB_GetSerialNumber(uint32_t uDeviceNumber, uint16_t *szSerialNumber, uint32_t dwMaxLength) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTOEMUSB_OpenBySerialNumber(const uint16_t *strSerialNumber, uint32_t *puDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_Close(uint32_t uDeviceID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetSerialNumber(uint32_t uDeviceID, uint32_t *uSerialNumber) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_StartLogging(uint32_t bDeleteFile) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetIdent(uint32_t uDeviceID, uint16_t *usObberaID) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTORS232_Open(uint32_t uPort, uint32_t *phDevice, uint32_t uBaudrate, uint32_t bOverlapped) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTORS232_Close(uint32_t hDevice) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t TESTORS232_OpenBluetoothFromPipe(uint32_t uHandlePipe, uint32_t *phDevice) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetTimeout(uint32_t uDeviceID, uint32_t dwTimeout) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_SetLogCallback(void *e) { return R_E_NOTIMPL; }
UNSUPPORTED int32_t OBBERA350SPI_GetLogLine(uint16_t *sbLogLine, uint32_t dwMaxLength) { return R_E_NOTIMPL; }
