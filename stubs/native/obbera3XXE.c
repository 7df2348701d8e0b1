/* Stand-in for obbera3XXE (2010-family instruments): identity, clock, country and language,
   folders, measuring places and stored protocols, print texts. See obbera2010.h; the README
   describes the state file. Calls no job makes answer E_NOTIMPL (obbera2010_unsupported.c). */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "obbera2010.h"

#define OPEN(id) conn_t *c; istate *s = dev_state(id, &c); if (!s) return R_E_HANDLE
#define DONE() (istate_free(s), R_OK)
#define FAIL(r) (istate_free(s), (r))
#define SEC(name) box_section(c, name, secbuf_##name, sizeof secbuf_##name)
#define SECBUF(name) char secbuf_##name[40]

static const char *get_or(istate *s, const conn_t *c, const char *key, const char *dflt)
{
    const char *v = box_get(s, c, key);
    return v ? v : dflt;
}

static void set_int(istate *s, const conn_t *c, const char *key, long value)
{
    char v[24];
    snprintf(v, sizeof v, "%ld", value);
    box_set(s, c, key, v);
}

/* ---------------------------------------------------------------- identity */

static uint16_t parse_version(const char *v)
{
    int major = 0, minor = 0;
    if (v)
        sscanf(v, "%d.%d", &major, &minor);
    return (uint16_t)((major << 8) | minor);
}

int32_t OBBERA350SPI_GetFirmwareVersion(uint32_t uDeviceID, uint16_t *usVersion)
{
    OPEN(uDeviceID);
    *usVersion = parse_version(get_or(s, c, "firmware", "1.00"));
    return DONE();
}

int32_t OBBERA350SPI_GetQAVersion(uint32_t uDeviceID, uint16_t *wVersion)
{
    OPEN(uDeviceID);
    *wVersion = parse_version(get_or(s, c, "qaversion", "1.00"));
    return DONE();
}

static int32_t get_date(uint32_t id, const char *key, TDATE *date)
{
    OPEN(id);
    const char *v = box_get(s, c, key);
    if (!v)
        return FAIL(R_DATA_MISSING);
    *date = to_tdate(parse_time(v));
    return DONE();
}

int32_t OBBERA350SPI_GetFirmwareDate(uint32_t uDeviceID, TDATE *date) { return get_date(uDeviceID, "firmwaredate", date); }
int32_t OBBERA350SPI_GetLastServiceDate(uint32_t uDeviceID, TDATE *date) { return get_date(uDeviceID, "servicedate", date); }
int32_t OBBERA350SPI_GetQADate(uint32_t uDeviceID, TDATE *tDate) { return get_date(uDeviceID, "qadate", tDate); }

static int32_t get_string(uint32_t id, const char *key, const char *dflt, uint32_t *len, uint16_t *dst, uint32_t max)
{
    OPEN(id);
    put_text(dst, max, len, get_or(s, c, key, dflt));
    return DONE();
}

static int32_t set_string(uint32_t id, const char *key, const uint16_t *src, uint32_t len, uint32_t maxlen)
{
    char t[256];
    from_utf16(t, sizeof t, src, len);
    if (strlen(t) > maxlen)
        return R_E_INVALIDARG;
    OPEN(id);
    box_set(s, c, key, t);
    return save_free(s);
}

int32_t OBBERA350SPI_GetDeviceName(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szName, uint32_t uMaxChars) { return get_string(uDeviceID, "name", "", dwLength, szName, uMaxChars); }
int32_t OBBERA350SPI_SetDeviceName(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szName) { return set_string(uDeviceID, "name", szName, dwLength, 32); }
int32_t OBBERA350SPI_GetPassword(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szPassword, uint32_t uMaxChars) { return get_string(uDeviceID, "password", "0000", dwLength, szPassword, uMaxChars); }
int32_t OBBERA350SPI_SetPassword(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szPassword) { return set_string(uDeviceID, "password", szPassword, dwLength, 4); }
int32_t OBBERA350SPI_GetSmokePumpNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szSmokePumpNr, uint32_t uMaxChars) { return get_string(uDeviceID, "smokepump", "", dwLength, szSmokePumpNr, uMaxChars); }
int32_t OBBERA350SPI_SetSmokePumpNumber(uint32_t uDeviceID, uint32_t dwLength, const uint16_t *szSmokePumpNr) { return set_string(uDeviceID, "smokepump", szSmokePumpNr, dwLength, 16); }
int32_t OBBERA350SPI_GetDevIdentNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szDevIdentNr, uint32_t uMaxChars) { return get_string(uDeviceID, "identnumber", "", dwLength, szDevIdentNr, uMaxChars); }
int32_t OBBERA350SPI_GetPhoneSerialNumber(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return get_string(uDeviceID, "phoneserial", "", dwLength, szString, uMaxChars); }
int32_t OBBERA350SPI_GetPhoneAndroidVersion(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return get_string(uDeviceID, "android", "", dwLength, szString, uMaxChars); }
int32_t OBBERA350SPI_GetPhoneAppVersion(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szString, uint32_t uMaxChars) { return get_string(uDeviceID, "appversion", "", dwLength, szString, uMaxChars); }
int32_t OBBERA350SPI_GetBluetoothAddress(uint32_t uDeviceID, uint32_t *dwLength, uint16_t *szBDAddress, uint32_t uMaxChars) { return get_string(uDeviceID, "btaddress", "", dwLength, szBDAddress, uMaxChars); }

int32_t OBBERA350SPI_GetBluetoothActive(uint32_t uDeviceID, uint8_t *bBluetoothActive)
{
    OPEN(uDeviceID);
    *bBluetoothActive = box_get(s, c, "btaddress") ? 1 : 0;
    return DONE();
}

int32_t OBBERA350SPI_GetBluetoothVersion(uint32_t uDeviceID, uint8_t *byBTVersion)
{
    OPEN(uDeviceID);
    *byBTVersion = (uint8_t)atoi(get_or(s, c, "btversion", "0"));
    return DONE();
}

/* E_DEVICETYPES of the selected box */
int32_t OBBERA350SPI_GetDeviceType(uint32_t uDeviceID, int8_t *eDeviceType)
{
    OPEN(uDeviceID);
    const char *type = box_get(s, c, "type");
    *eDeviceType = (int8_t)(type && !strcmp(type, "box") ? BOXTYPE_T350_BOX : type && !strcmp(type, "330-2") ? BOXTYPE_T330_2 : BOXTYPE_T350_CU);
    return DONE();
}

int32_t OBBERA350SPI_GetAccuInfo(uint32_t uDeviceID, TACCUINFO *tAccuInfo)
{
    OPEN(uDeviceID);
    tAccuInfo->bCapacity = (uint8_t)atoi(get_or(s, c, "battery", "100"));
    tAccuInfo->bCharging = 0;
    return DONE();
}

int32_t OBBERA350SPI_GetSystemBatteryStatus(uint32_t uDeviceID, uint8_t *byBatLevel, uint8_t *byChargingState)
{
    OPEN(uDeviceID);
    *byBatLevel = (uint8_t)atoi(get_or(s, c, "battery", "100"));
    *byChargingState = 0;
    return DONE();
}

int32_t OBBERA350SPI_GetOperatingHoursPump(uint32_t uDeviceID, float *fOperatingHours)
{
    OPEN(uDeviceID);
    *fOperatingHours = (float)atof(get_or(s, c, "operatinghours", "0"));
    return DONE();
}

/* ---------------------------------------------------------------- clock */

/* the instrument's clock runs with the PC's, shifted by clockoffset= seconds */
int32_t OBBERA350SPI_GetDateTime(uint32_t uDeviceID, TDATETIME *dt)
{
    OPEN(uDeviceID);
    int64_t t = wall_now() + atol(get_or(s, c, "clockoffset", "0"));
    time_t tt = (time_t)t;
    struct tm tm;
    gmtime_r(&tt, &tm);
    dt->tDate = to_tdate(t);
    dt->tTime.byHour = (uint8_t)tm.tm_hour;
    dt->tTime.byMin = (uint8_t)tm.tm_min;
    dt->tTime.bySec = (uint8_t)tm.tm_sec;
    return DONE();
}

int32_t OBBERA350SPI_SetDateTime(uint32_t uDeviceID, TDATETIME dt)
{
    if (dt.tDate.byMonth < 1 || dt.tDate.byMonth > 12 || dt.tDate.byDay < 1 || dt.tTime.byHour > 23 || dt.tTime.byMin > 59)
        return R_E_INVALIDARG;
    OPEN(uDeviceID);
    const char *lock = box_get(s, c, "clocklock");
    if (lock && atoi(lock))
        return FAIL((int32_t)0x80070005);
    int64_t t = from_tdate(dt.tDate) + dt.tTime.byHour * 3600 + dt.tTime.byMin * 60 + dt.tTime.bySec;
    set_int(s, c, "clockoffset", (long)(t - wall_now()));
    return save_free(s);
}

int32_t OBBERA350SPI_GetDateTimeLock(uint32_t uDeviceID, uint8_t *bDateTimeLock)
{
    OPEN(uDeviceID);
    *bDateTimeLock = (uint8_t)atoi(get_or(s, c, "clocklock", "0"));
    return DONE();
}

int32_t OBBERA350SPI_SetDateTimeLock(uint32_t uDeviceID, uint8_t bDateTimeLock)
{
    OPEN(uDeviceID);
    set_int(s, c, "clocklock", bDateTimeLock ? 1 : 0);
    return save_free(s);
}

/* ---------------------------------------------------------------- country and language */

int32_t OBBERA350SPI_GetCountry(uint32_t uDeviceID, uint16_t *usCountryID)
{
    OPEN(uDeviceID);
    *usCountryID = (uint16_t)atoi(get_or(s, c, "country", "0"));
    return DONE();
}

/* countries=, languages= list the ids the instrument offers, comma separated */
static int in_list(const char *list, long id)
{
    char buf[256];
    snprintf(buf, sizeof buf, "%s", list ? list : "");
    for (char *t = strtok(buf, ","); t; t = strtok(NULL, ","))
        if (atol(t) == id)
            return 1;
    return 0;
}

static uint32_t list_out(const char *list, uint16_t *out, uint32_t max)
{
    char buf[256];
    uint32_t n = 0;
    snprintf(buf, sizeof buf, "%s", list ? list : "");
    for (char *t = strtok(buf, ","); t; t = strtok(NULL, ","))
        if (out && n < max) out[n++] = (uint16_t)atoi(t);
        else if (!out) n++;
    return n;
}

int32_t OBBERA350SPI_SetCountry(uint32_t uDeviceID, uint16_t usCountryID)
{
    OPEN(uDeviceID);
    const char *list = box_get(s, c, "countries");
    if (list && !in_list(list, usCountryID))
        return FAIL(R_E_INVALIDARG);
    set_int(s, c, "country", usCountryID);
    return save_free(s);
}

int32_t OBBERA350SPI_GetPossibleCountries(uint32_t uDeviceID, uint32_t *dwCountries, void *wCountryList, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    const char *list = get_or(s, c, "countries", get_or(s, c, "country", "49"));
    *dwCountries = wCountryList ? list_out(list, (uint16_t *)wCountryList, uMaxLengthOut / 2) : list_out(list, NULL, 0);
    return DONE();
}

int32_t OBBERA350SPI_GetLanguage(uint32_t uDeviceID, uint16_t *usLanguageID)
{
    OPEN(uDeviceID);
    *usLanguageID = (uint16_t)atoi(get_or(s, c, "language", "0"));
    return DONE();
}

int32_t OBBERA350SPI_SetLanguage(uint32_t uDeviceID, uint16_t usLanguageID)
{
    OPEN(uDeviceID);
    const char *list = box_get(s, c, "languages");
    if (list && !in_list(list, usLanguageID))
        return FAIL(R_E_INVALIDARG);
    set_int(s, c, "language", usLanguageID);
    return save_free(s);
}

int32_t OBBERA350SPI_GetPossibleLanguages(uint32_t uDeviceID, uint16_t wCountryID, uint32_t *dwNumLanguages, void *wLanguageList, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    const char *list = get_or(s, c, "languages", get_or(s, c, "language", "0"));
    *dwNumLanguages = wLanguageList ? list_out(list, (uint16_t *)wLanguageList, uMaxLengthOut / 2) : list_out(list, NULL, 0);
    return DONE();
}

int32_t OBBERA350SPI_SetCountryLanguage(uint32_t uDeviceID, uint16_t wAreaCountryID, uint16_t wLanguageID)
{
    int32_t r = OBBERA350SPI_SetCountry(uDeviceID, wAreaCountryID);
    return r < 0 ? r : OBBERA350SPI_SetLanguage(uDeviceID, wLanguageID);
}

/* ---------------------------------------------------------------- print texts */

int32_t OBBERA350SPI_GetLoadPrintText(uint32_t uDeviceID, int8_t bPrintText, uint32_t *dwLength, uint16_t *szText, uint32_t uMaxChars)
{
    char key[16];
    if (bPrintText < 0 || bPrintText > 3)
        return R_E_INVALIDARG;
    snprintf(key, sizeof key, "printtext%d", bPrintText + 1);
    return get_string(uDeviceID, key, "", dwLength, szText, uMaxChars);
}

int32_t OBBERA350SPI_SetLoadPrintText(uint32_t uDeviceID, int8_t bPrintText, uint32_t dwLength, const uint16_t *szText)
{
    char key[16];
    if (bPrintText < 0 || bPrintText > 3)
        return R_E_INVALIDARG;
    snprintf(key, sizeof key, "printtext%d", bPrintText + 1);
    return set_string(uDeviceID, key, szText, dwLength, 20);
}
