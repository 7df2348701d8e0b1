/* Stand-in for obbera3XXE and obbera3XXT (2010-family instruments): measuring programme,
   sensors and their calibrations, NO2 addition and O2 reference, pump, dilution, views, fuels
   and the error log of the selected box. See obbera2010.h; the README describes the sections. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "obbera2010.h"

#define OPEN(id) conn_t *c; istate *s = dev_state(id, &c); if (!s) return R_E_HANDLE
#define DONE() (istate_free(s), R_OK)
#define FAIL(r) (istate_free(s), (r))

static long get_long(istate *s, const conn_t *c, const char *key, long dflt)
{
    const char *v = box_get(s, c, key);
    return v ? strtol(v, NULL, 0) : dflt;
}

static void put_long(istate *s, const conn_t *c, const char *key, long v)
{
    char t[24];
    snprintf(t, sizeof t, "%ld", v);
    box_set(s, c, key, t);
}

/* a comma separated list of numbers (the box's key); returns how many */
static int get_list(istate *s, const conn_t *c, const char *key, const char *dflt, long *out, int max)
{
    char buf[512];
    const char *v = box_get(s, c, key);
    int n = 0;
    snprintf(buf, sizeof buf, "%s", v ? v : dflt);
    for (char *save = NULL, *t = strtok_r(buf, ",", &save); t && n < max; t = strtok_r(NULL, ",", &save))
        out[n++] = strtol(t, NULL, 0);
    return n;
}

/* ---------------------------------------------------------------- measuring programme */

int32_t OBBERA350SPI_GetActiveMeasProg(uint32_t uDeviceID, uint8_t *byMeasProg)
{
    OPEN(uDeviceID);
    *byMeasProg = (uint8_t)get_long(s, c, "measprog", 255);
    return DONE();
}

int32_t OBBERA350SPI_SetActiveMeasProg(uint32_t uDeviceID, uint8_t byMeasProg)
{
    OPEN(uDeviceID);
    put_long(s, c, "measprog", byMeasProg);
    put_long(s, c, "measprogstate", byMeasProg == 255 ? 0 : 1);
    return save_free(s);
}

/* E_MEASPROG_STATE: start → zeroing (2), stop → inactive (0), go on → the next phase, restart and
   reset → active, waiting (1) */
static int32_t prog_state(uint32_t id, int start, int stop, int goon)
{
    OPEN(id);
    long state = get_long(s, c, "measprog", 255) == 255 ? -1 : get_long(s, c, "measprogstate", 1);
    if (state < 0)
        return FAIL(R_E_INVALIDARG);
    put_long(s, c, "measprogstate", start ? 2 : stop ? 0 : goon ? (state >= 2 && state < 5 ? state + 1 : 10) : 1);
    return save_free(s);
}

int32_t OBBERA350SPI_SetStartMeasProg(uint32_t uDeviceID) { return prog_state(uDeviceID, 1, 0, 0); }
int32_t OBBERA350SPI_SetStopMeasProg(uint32_t uDeviceID) { return prog_state(uDeviceID, 0, 1, 0); }
int32_t OBBERA350SPI_SetMeasProgUserGoOn(uint32_t uDeviceID) { return prog_state(uDeviceID, 0, 0, 1); }
int32_t OBBERA350SPI_SetMeasProgRestart(uint32_t uDeviceID) { return prog_state(uDeviceID, 0, 0, 0); }
int32_t OBBERA350SPI_SetMeasProgResetState(uint32_t uDeviceID) { return prog_state(uDeviceID, 0, 0, 0); }

int32_t OBBERA350SPI_GetCurrentMeasProgState(uint32_t uDeviceID, int8_t *eMeasProgState)
{
    OPEN(uDeviceID);
    *eMeasProgState = (int8_t)get_long(s, c, "measprogstate", 0);
    return DONE();
}

int32_t OBBERA350SPI_GetCtrlApp(uint32_t uDeviceID, uint8_t *byCtrlMaiApp)
{
    OPEN(uDeviceID);
    *byCtrlMaiApp = (uint8_t)get_long(s, c, "ctrlapp", 0);
    return DONE();
}

/* ---------------------------------------------------------------- sensors */

/* [sensor] sections: slot, cell (CellTypes), serial, unit, exp, value, cutoff, cutoffmax,
   filterlife, filterleft, filterreset; [calibration] sections: cell, date, soll, ist */
static int sensor_index(istate *s, const char *sec, uint32_t cell)
{
    return find_section(s, sec, "cell", (long)cell);
}

int32_t OBBERA350SPI_GetNumConnectedCells(uint32_t uDeviceID, uint8_t *byCountCells)
{
    OPEN(uDeviceID);
    char sec[40];
    *byCountCells = (uint8_t)istate_count(s, box_section(c, "sensor", sec, sizeof sec));
    return DONE();
}

int32_t OBBERA350SPI_GetSensorDatabyIndex(uint32_t uDeviceID, uint8_t byIndex, TCELLDATA *t)
{
    OPEN(uDeviceID);
    char sec[40];
    box_section(c, "sensor", sec, sizeof sec);
    if (byIndex >= istate_count(s, sec))
        return FAIL(R_E_INVALIDARG);
    memset(t, 0, sizeof *t);
    t->bySlotNr = (uint8_t)istate_get_int(s, sec, byIndex, "slot", byIndex + 1);
    t->dwCellType = (uint32_t)istate_get_int(s, sec, byIndex, "cell", 0);
    t->dwSerialNr = (uint32_t)istate_get_int(s, sec, byIndex, "serial", 0);
    t->wUnit = (uint16_t)istate_get_int(s, sec, byIndex, "unit", 131);
    t->byExp = (int8_t)istate_get_int(s, sec, byIndex, "exp", 0);
    return DONE();
}

int32_t OBBERA350SPI_GetSensorCutoffLevel(uint32_t uDeviceID, uint32_t dwCellID, TCUTOFFLEVELS *t)
{
    OPEN(uDeviceID);
    char sec[40];
    int i = sensor_index(s, box_section(c, "sensor", sec, sizeof sec), dwCellID);
    if (i < 0)
        return FAIL(R_E_INVALIDARG);
    t->fMax = (float)istate_get_double(s, sec, i, "cutoffmax", 0);
    t->fAct = (float)istate_get_double(s, sec, i, "cutoff", t->fMax);
    return DONE();
}

int32_t OBBERA350SPI_SetSensorCutoffLevel(uint32_t uDeviceID, uint32_t dwCellID, float fCutoffLevel)
{
    OPEN(uDeviceID);
    char sec[40], v[32];
    int i = sensor_index(s, box_section(c, "sensor", sec, sizeof sec), dwCellID);
    if (i < 0 || fCutoffLevel < 0 || fCutoffLevel > istate_get_double(s, sec, i, "cutoffmax", 0))
        return FAIL(R_E_INVALIDARG);
    snprintf(v, sizeof v, "%g", fCutoffLevel);
    istate_set(s, sec, i, "cutoff", v);
    return save_free(s);
}

int32_t OBBERA350SPI_GetSensorFilterInfo(uint32_t uDeviceID, uint32_t dwCellID, float *fLife, float *fRemaining, uint8_t *byResetAllowed)
{
    OPEN(uDeviceID);
    char sec[40];
    int i = sensor_index(s, box_section(c, "sensor", sec, sizeof sec), dwCellID);
    if (i < 0)
        return FAIL(R_E_INVALIDARG);
    *fLife = (float)istate_get_double(s, sec, i, "filterlife", 0);
    *fRemaining = (float)istate_get_double(s, sec, i, "filterleft", *fLife);
    *byResetAllowed = (uint8_t)istate_get_int(s, sec, i, "filterreset", 1);
    return DONE();
}

/* resets the filter of the sensor: its remaining time is its life time again */
int32_t OBBERA350SPI_SetSensorPPMHour(uint32_t uDeviceID, uint32_t dwCellID)
{
    OPEN(uDeviceID);
    char sec[40];
    int i = sensor_index(s, box_section(c, "sensor", sec, sizeof sec), dwCellID);
    if (i < 0 || !istate_get_int(s, sec, i, "filterreset", 1))
        return FAIL(R_E_INVALIDARG);
    istate_set(s, sec, i, "filterleft", istate_get(s, sec, i, "filterlife") ? istate_get(s, sec, i, "filterlife") : "0");
    return save_free(s);
}

int32_t OBBERA350SPI_GetSensorRecalDatalist(uint32_t uDeviceID, uint32_t dwCellID, uint16_t *wCalibs, void *tCalibrationData, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    char sec[40];
    box_section(c, "calibration", sec, sizeof sec);
    TCALIBRATIONDATA *out = (TCALIBRATIONDATA *)tCalibrationData;
    uint16_t n = 0;
    for (int i = 0; i < istate_count(s, sec); i++) {
        if (istate_get_int(s, sec, i, "cell", -1) != (long)dwCellID)
            continue;
        if (out && n < uMaxLengthOut) {   /* the caller gives the number of entries */
            out[n].fCalibrDate = to_tdate(parse_time(istate_get(s, sec, i, "date")));
            out[n].fCalibrSoll = (float)istate_get_double(s, sec, i, "soll", 0);
            out[n].fCalibrIst = (float)istate_get_double(s, sec, i, "ist", 0);
        }
        n++;
    }
    *wCalibs = n;
    return DONE();
}

int32_t OBBERA350SPI_SetSensorRecalData(uint32_t uDeviceID, TSENSORRECALDATA t)
{
    OPEN(uDeviceID);
    char sec[40], sensors[40], v[40];
    if (sensor_index(s, box_section(c, "sensor", sensors, sizeof sensors), t.dwCellID) < 0)
        return FAIL(R_E_INVALIDARG);
    int i = istate_add(s, box_section(c, "calibration", sec, sizeof sec));
    istate_set_int(s, sec, i, "cell", (long)t.dwCellID);
    format_time(from_tdate(t.tCalData.fCalibrDate), v, sizeof v);
    istate_set(s, sec, i, "date", v);
    snprintf(v, sizeof v, "%g", t.tCalData.fCalibrSoll);
    istate_set(s, sec, i, "soll", v);
    snprintf(v, sizeof v, "%g", t.tCalData.fCalibrIst);
    istate_set(s, sec, i, "ist", v);
    istate_set_int(s, sec, i, "mode", t.byCalMode);
    return save_free(s);
}

/* the value the sensor measures now (value=), for a recalibration */
int32_t OBBERA350SPI_GetSensorRecalValue(uint32_t uDeviceID, uint8_t byDilution, uint32_t dwCellID, TOUTCHANNEL *t)
{
    OPEN(uDeviceID);
    char sec[40];
    int i = sensor_index(s, box_section(c, "sensor", sec, sizeof sec), dwCellID);
    if (i < 0)
        return FAIL(R_E_INVALIDARG);
    memset(t, 0, sizeof *t);
    t->ChannelInfo.dwIdent = (uint32_t)istate_get_int(s, sec, i, "ident", dwCellID);
    t->MeasValue.Value.fValue = (float)istate_get_double(s, sec, i, "value", 0);
    t->MeasValue.wUnit = (uint16_t)istate_get_int(s, sec, i, "unit", 131);
    t->MeasValue.byExp = (int8_t)istate_get_int(s, sec, i, "exp", 0);
    return DONE();
}

int32_t OBBERA350SPI_GetDirtyBits(uint32_t uDeviceID, uint32_t *dwDirtyBits)
{
    OPEN(uDeviceID);
    *dwDirtyBits = (uint32_t)get_long(s, c, "dirty", 0);
    return DONE();
}

int32_t OBBERA350SPI_GetSensorNegativeValues(uint32_t uDeviceID, uint8_t *b)
{
    OPEN(uDeviceID);
    *b = (uint8_t)get_long(s, c, "negativevalues", 0);
    return DONE();
}

int32_t OBBERA350SPI_SetSensorNegativeValues(uint32_t uDeviceID, uint8_t b)
{
    OPEN(uDeviceID);
    put_long(s, c, "negativevalues", b ? 1 : 0);
    return save_free(s);
}

static int32_t get_meas(uint32_t id, const char *key, TMEASVALUE dflt, TMEASVALUE *out)
{
    OPEN(id);
    int b = find_section(s, "box", "canid", c->canid);
    *out = b >= 0 && istate_get(s, "box", b, key) ? get_measvalue(s, "box", b, key, dflt.Value.fValue, dflt.byExp, dflt.wUnit)
                                                  : get_measvalue(s, "device", 0, key, dflt.Value.fValue, dflt.byExp, dflt.wUnit);
    return DONE();
}

static int32_t set_meas(uint32_t id, const char *key, TMEASVALUE v)
{
    OPEN(id);
    int b = find_section(s, "box", "canid", c->canid);
    set_measvalue(s, b >= 0 ? "box" : "device", b >= 0 ? b : 0, key, v);
    return save_free(s);
}

/* A TMEASVALUE handed by value: Mono passes the 7 packed bytes in a register, while gcc would
   look for a packed struct with an unaligned field on the stack, so it is taken as its bytes. */
static TMEASVALUE measvalue_arg(uint64_t raw)
{
    TMEASVALUE m;
    memcpy(&m, &raw, sizeof m);
    return m;
}

/* NO2 addition (no2addition=, ppm: unit 130) and O2 reference (o2ref=, %: unit 140) */
int32_t OBBERA350SPI_GetNO2Addition(uint32_t uDeviceID, TMEASVALUE *m) { TMEASVALUE d = { { 5.0f }, 1, 130 }; return get_meas(uDeviceID, "no2addition", d, m); }
int32_t OBBERA350SPI_SetNO2Addition(uint32_t uDeviceID, uint64_t raw) { TMEASVALUE m = measvalue_arg(raw); return m.Value.fValue < 0 ? R_E_INVALIDARG : set_meas(uDeviceID, "no2addition", m); }
int32_t OBBERA350SPI_GetO2Ref(uint32_t uDeviceID, TMEASVALUE *m) { TMEASVALUE d = { { 3.0f }, 1, 140 }; return get_meas(uDeviceID, "o2ref", d, m); }
int32_t OBBERA350SPI_SetO2Ref(uint32_t uDeviceID, uint64_t raw) { TMEASVALUE m = measvalue_arg(raw); return m.Value.fValue < 0 || m.Value.fValue > 25 ? R_E_INVALIDARG : set_meas(uDeviceID, "o2ref", m); }

/* the smoke-number measurement (E_MEAS_TYPE.MEAS_SMOKE_NR): its six values, by their
   Ident350_2010 (smoke numbers 1-3, oil derivative, the mean, heat-carrier temperature °C) */
#define MEAS_SMOKE_NR 29
static const struct { uint32_t ident; const char *key; } g_smoke[6] = {
    { 0x7F4C, "smoke1" }, { 0x7F4D, "smoke2" }, { 0x7F4E, "smoke3" }, { 0x7F36, "oilderivate" }, { 0x7F4F, "smokemean" }, { 0x7F56, "wtt" }
};

/* a value the user enters on the instrument: one of the smoke-number values */
int32_t OBBERA350SPI_SetViewIdentValue(uint32_t uDeviceID, uint32_t dwViewIdent, uint64_t raw)
{
    TMEASVALUE m;
    char v[32];
    memcpy(&m, &raw, sizeof m);   /* as measvalue_arg: Mono passes the 7 packed bytes in a register */
    OPEN(uDeviceID);
    for (int k = 0; k < 6; k++)
        if (g_smoke[k].ident == dwViewIdent) {
            snprintf(v, sizeof v, "%g", m.Value.fValue);
            box_set(s, c, g_smoke[k].key, v);
            return save_free(s);
        }
    return FAIL(R_E_INVALIDARG);
}

/* the values the box measures now: in flue gas (measurement=1, the default) each sensor's value=
   under its view ident (ident=); in any other measurement the differential pressure (pressure=,
   hPa); and the pump flow while the pump runs */
static int current_values(istate *s, const conn_t *c, TVIEWVALUE *out, int max)
{
    char sec[40];
    int n = 0;
    box_section(c, "sensor", sec, sizeof sec);
    if (get_long(s, c, "measurement", 1) == MEAS_SMOKE_NR) {
        for (int k = 0; k < 6 && k < max; k++, n++)
            if (out) {
                memset(&out[k], 0, sizeof out[k]);
                out[k].tChannelInfo.dwIdent = g_smoke[k].ident;
                out[k].tMeasValue.Value.fValue = (float)atof(box_get(s, c, g_smoke[k].key) ? box_get(s, c, g_smoke[k].key) : "0");
                out[k].tMeasValue.wUnit = (uint16_t)(k == 5 ? 1 : 0);
                out[k].fDilutionFactor = 1;
            }
        return n;
    }
    if (get_long(s, c, "measurement", 1) != 1) {
        if (out) {
            memset(&out[0], 0, sizeof out[0]);
            out[0].tChannelInfo.dwIdent = 770;
            out[0].tMeasValue.Value.fValue = (float)atof(box_get(s, c, "pressure") ? box_get(s, c, "pressure") : "0");
            out[0].tMeasValue.wUnit = 24;
            out[0].fDilutionFactor = 1;
        }
        n = 1;
    }
    for (int i = 0; get_long(s, c, "measurement", 1) == 1 && i < istate_count(s, sec) && n < max; i++) {
        if (!istate_get(s, sec, i, "ident"))
            continue;
        if (out) {
            memset(&out[n], 0, sizeof out[n]);
            out[n].tChannelInfo.dwIdent = (uint32_t)istate_get_int(s, sec, i, "ident", 0);
            out[n].tChannelInfo.byCon = (uint8_t)c->canid;
            out[n].tMeasValue.Value.fValue = (float)istate_get_double(s, sec, i, "value", 0);
            out[n].tMeasValue.wUnit = (uint16_t)istate_get_int(s, sec, i, "unit", 131);
            out[n].tMeasValue.byExp = (int8_t)istate_get_int(s, sec, i, "exp", 0);
            out[n].fDilutionFactor = (float)get_long(s, c, "dilution", 1);
        }
        n++;
    }
    if (get_long(s, c, "pump", 0) && n < max) {
        if (out) {
            memset(&out[n], 0, sizeof out[n]);
            out[n].tChannelInfo.dwIdent = 1281;
            out[n].tMeasValue.Value.fValue = (float)atof(box_get(s, c, "pumpflow") ? box_get(s, c, "pumpflow") : "0");
            out[n].tMeasValue.wUnit = 73;
            out[n].fDilutionFactor = 1;
        }
        n++;
    }
    return n;
}

int32_t OBBERA350SPI_GetNumberOfCurrentViewValues(uint32_t uDeviceID, int8_t bFilter, uint16_t *wCount)
{
    OPEN(uDeviceID);
    *wCount = (uint16_t)current_values(s, c, NULL, 1000);
    return DONE();
}

int32_t OBBERA350SPI_GetCurrentViewValues(uint32_t uDeviceID, int8_t bFilter, TVIEWVALUELIST *list, void *vecViewValues, uint32_t uMaxCount)
{
    OPEN(uDeviceID);
    current_values(s, c, (TVIEWVALUE *)vecViewValues, (int)uMaxCount);
    return DONE();
}

/* the measurement cache: the measurements the user kept on the instrument, [cache] sections of
   the box with measurement= (E_MEAS_TYPE) and values= "ident/unit/exponent/value,..." */
int32_t OBBERA350SPI_GetMeasCacheCounter(uint32_t uDeviceID, uint8_t *byCounter)
{
    OPEN(uDeviceID);
    char sec[40];
    *byCounter = (uint8_t)istate_count(s, box_section(c, "cache", sec, sizeof sec));
    return DONE();
}

static int cache_values(istate *s, const char *sec, int i, TVIEWVALUE *out, int max)
{
    char buf[1024];
    int n = 0;
    snprintf(buf, sizeof buf, "%s", istate_get(s, sec, i, "values") ? istate_get(s, sec, i, "values") : "");
    for (char *save = NULL, *t = strtok_r(buf, ",", &save); t && n < max; t = strtok_r(NULL, ",", &save), n++) {
        unsigned long ident = 0;
        int unit = 0, exp = 0;
        float value = 0;
        sscanf(t, "%li/%d/%d/%f", (long *)&ident, &unit, &exp, &value);
        if (out) {
            memset(&out[n], 0, sizeof out[n]);
            out[n].tChannelInfo.dwIdent = (uint32_t)ident;
            out[n].tMeasValue.Value.fValue = value;
            out[n].tMeasValue.wUnit = (uint16_t)unit;
            out[n].tMeasValue.byExp = (int8_t)exp;
            out[n].fDilutionFactor = 1;
        }
    }
    return n;
}

int32_t OBBERA350SPI_GetMeasCacheNumberOfValues(uint32_t uDeviceID, uint8_t byID, uint8_t *byCounter)
{
    OPEN(uDeviceID);
    char sec[40];
    if (byID >= istate_count(s, box_section(c, "cache", sec, sizeof sec)))
        return FAIL(R_E_INVALIDARG);
    *byCounter = (uint8_t)cache_values(s, sec, byID, NULL, 255);
    return DONE();
}

int32_t OBBERA350SPI_GetMeasCacheValues(uint32_t uDeviceID, uint8_t byID, TMEASCACHE_VALUES *t, void *vecViewValues, uint32_t uMaxCount)
{
    OPEN(uDeviceID);
    char sec[40];
    if (byID >= istate_count(s, box_section(c, "cache", sec, sizeof sec)))
        return FAIL(R_E_INVALIDARG);
    memset(t, 0, sizeof *t);
    t->byMeasType = (uint8_t)istate_get_int(s, sec, byID, "measurement", 1);
    t->dwCounter = byID;
    cache_values(s, sec, byID, (TVIEWVALUE *)vecViewValues, (int)uMaxCount);
    return DONE();
}

/* ---------------------------------------------------------------- pump, dilution */

int32_t OBBERA350SPI_GetPumpInfo(uint32_t uDeviceID, TPUMPINFO *t)
{
    OPEN(uDeviceID);
    t->bMainPump = (uint8_t)get_long(s, c, "pump", 0);
    t->bDilutionPump = 0;
    return DONE();
}

int32_t OBBERA350SPI_SetPumpControl(uint32_t uDeviceID, int8_t eControl, int8_t eOnOff, uint8_t byOptData)
{
    if (eControl != 0)
        return R_E_INVALIDARG;
    OPEN(uDeviceID);
    put_long(s, c, "pump", eOnOff ? 1 : 0);
    return save_free(s);
}

/* the flow (pumpflow=, l/min) while the pump runs, else 0 */
int32_t OBBERA350SPI_GetPumpFlow(uint32_t uDeviceID, TVIEWVALUE *t)
{
    OPEN(uDeviceID);
    memset(t, 0, sizeof *t);
    t->tChannelInfo.dwIdent = 1281;
    t->tMeasValue.Value.fValue = get_long(s, c, "pump", 0) ? (float)atof(box_get(s, c, "pumpflow") ? box_get(s, c, "pumpflow") : "0") : 0.0f;
    t->tMeasValue.wUnit = 73;
    t->tMeasValue.byExp = -2;
    t->fDilutionFactor = 1;
    return DONE();
}

int32_t OBBERA350SPI_GetLeakageTestThreshold(uint32_t uDeviceID, float *fFlow)
{
    OPEN(uDeviceID);
    *fFlow = (float)atof(box_get(s, c, "leakthreshold") ? box_get(s, c, "leakthreshold") : "0.02");
    return DONE();
}

/* dilution= the factor set, dilutions= those the box offers */
int32_t OBBERA350SPI_GetDilutionFactor(uint32_t uDeviceID, uint8_t *b)
{
    OPEN(uDeviceID);
    *b = (uint8_t)get_long(s, c, "dilution", 1);
    return DONE();
}

int32_t OBBERA350SPI_SetDilutionFactor(uint32_t uDeviceID, uint8_t b)
{
    long list[32];
    OPEN(uDeviceID);
    int n = get_list(s, c, "dilutions", "1", list, 32), ok = 0;
    for (int i = 0; i < n; i++)
        ok |= list[i] == b;
    if (!ok)
        return FAIL(R_E_INVALIDARG);
    put_long(s, c, "dilution", b);
    return save_free(s);
}

int32_t OBBERA350SPI_GetNumDilutionFactors(uint32_t uDeviceID, uint8_t *b)
{
    long list[32];
    OPEN(uDeviceID);
    *b = (uint8_t)get_list(s, c, "dilutions", "1", list, 32);
    return DONE();
}

int32_t OBBERA350SPI_GetDilutionFactorList(uint32_t uDeviceID, void *out, uint32_t uMaxLengthOut)
{
    long list[32];
    OPEN(uDeviceID);
    int n = get_list(s, c, "dilutions", "1", list, 32);
    for (int i = 0; i < n && (uint32_t)i < uMaxLengthOut; i++)
        ((uint8_t *)out)[i] = (uint8_t)list[i];
    return DONE();
}

/* the partner boxes of the selected box: beforecat= / aftercat= (CAN ids of boxes on the bus) */
static int32_t set_partner(uint32_t uDeviceID, const char *key, uint8_t bBox)
{
    OPEN(uDeviceID);
    if (find_section(s, "box", "canid", bBox) < 0)
        return FAIL(R_E_INVALIDARG);
    put_long(s, c, key, bBox);
    return save_free(s);
}

int32_t OBBERA350SPI_SetVorKatBox(uint32_t uDeviceID, uint8_t bBox) { return set_partner(uDeviceID, "beforecat", bBox); }
int32_t OBBERA350SPI_SetNachKatBox(uint32_t uDeviceID, uint8_t bBox) { return set_partner(uDeviceID, "aftercat", bBox); }

/* ---------------------------------------------------------------- error log */

/* [log] sections: category, section, number, slot, cell, confirmed; the unconfirmed ones answer */
int32_t OBBERA350SPI_GetLogEntries(uint32_t uDeviceID, uint8_t byFilter, uint8_t *byNumEntries, void *tLogEntrySet, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    char sec[40];
    LOGENTRYSET *out = (LOGENTRYSET *)tLogEntrySet;
    uint8_t n = 0;
    box_section(c, "log", sec, sizeof sec);
    for (int i = 0; i < istate_count(s, sec) && (n + 1u) * sizeof(LOGENTRYSET) <= uMaxLengthOut; i++) {
        if (istate_get_int(s, sec, i, "confirmed", 0))
            continue;
        memset(&out[n], 0, sizeof out[n]);
        out[n].logEntry.byCategory = (uint8_t)istate_get_int(s, sec, i, "category", 0);
        out[n].logEntry.bySection = (uint8_t)istate_get_int(s, sec, i, "section", 0);
        out[n].logEntry.byNumber = (uint8_t)istate_get_int(s, sec, i, "number", 0);
        out[n].bySlotNr = (uint8_t)istate_get_int(s, sec, i, "slot", 0);
        out[n].dwSensType = (uint32_t)istate_get_int(s, sec, i, "cell", 0);
        out[n].wErrorIndex = (uint16_t)(out[n].logEntry.byCategory * 256 + out[n].logEntry.bySection);
        n++;
    }
    *byNumEntries = n;
    return DONE();
}

/* confirms the entries of that category (high byte) and section (low byte) */
int32_t OBBERA350SPI_SetLogEntry(uint32_t uDeviceID, uint16_t wLogMsgCode, uint8_t byConfirmType, uint8_t byDummy)
{
    OPEN(uDeviceID);
    char sec[40];
    int found = 0;
    box_section(c, "log", sec, sizeof sec);
    for (int i = 0; i < istate_count(s, sec); i++)
        if (istate_get_int(s, sec, i, "category", 0) == wLogMsgCode >> 8 && istate_get_int(s, sec, i, "section", 0) == (wLogMsgCode & 0xFF)) {
            istate_set(s, sec, i, "confirmed", "1");
            found = 1;
        }
    if (!found)
        return FAIL(R_E_INVALIDARG);
    return save_free(s);
}

/* ---------------------------------------------------------------- views */

/* [view] sections of the box: ident, unit (the lines the display shows); maxviews=;
   [ident] sections: ident, units (the units it may be shown in), related (idents that go with it) */
int32_t OBBERA350SPI_GetViewList(uint32_t uDeviceID, uint16_t wMeasurementIDIn, uint16_t *wMeasurementIDOut, uint8_t *bIsPossibleToSav,
                                 uint16_t *wNumOfViews, uint16_t *wMaxNumOfViews, void *tViewParam, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    char sec[40];
    TVIEW_PARAM *out = (TVIEW_PARAM *)tViewParam;
    box_section(c, "view", sec, sizeof sec);
    uint16_t n = 0;
    for (int i = 0; i < istate_count(s, sec) && (n + 1u) * sizeof(TVIEW_PARAM) <= uMaxLengthOut; i++, n++) {
        out[n].dwViewIdent = (uint32_t)istate_get_int(s, sec, i, "ident", 0);
        out[n].wViewUnit = (uint16_t)istate_get_int(s, sec, i, "unit", 0);
        out[n].ViewType = 0;
    }
    *wMeasurementIDOut = wMeasurementIDIn;
    *bIsPossibleToSav = 1;
    *wNumOfViews = n;
    *wMaxNumOfViews = (uint16_t)get_long(s, c, "maxviews", 10);
    return DONE();
}

int32_t OBBERA350SPI_SetViewList(uint32_t uDeviceID, uint16_t wMeasurementID, uint8_t bChangeable, uint16_t wNumOfViews, uint16_t wMaxNumOfViews, void *tViewParam, uint32_t uMaxLengthIn)
{
    OPEN(uDeviceID);
    char sec[40];
    const TVIEW_PARAM *in = (const TVIEW_PARAM *)tViewParam;
    if (wNumOfViews > get_long(s, c, "maxviews", 10))
        return FAIL(R_E_INVALIDARG);
    box_section(c, "view", sec, sizeof sec);
    while (istate_count(s, sec) > 0)
        istate_remove(s, sec, 0);
    for (int i = 0; i < wNumOfViews; i++) {
        int k = istate_add(s, sec);
        istate_set_int(s, sec, k, "ident", (long)in[i].dwViewIdent);
        istate_set_int(s, sec, k, "unit", in[i].wViewUnit);
    }
    return save_free(s);
}

int32_t OBBERA350SPI_GetNumPossibleViewIdents(uint32_t uDeviceID, uint16_t wMeasurementID, uint8_t *wCountViewIdents)
{
    OPEN(uDeviceID);
    *wCountViewIdents = (uint8_t)istate_count(s, "ident");
    return DONE();
}

int32_t OBBERA350SPI_GetPossibleViewIdents(uint32_t uDeviceID, uint16_t wMeasurementID, void *dwViewIdents, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    for (int i = 0; i < istate_count(s, "ident") && (i + 1u) * 4 <= uMaxLengthOut; i++)
        ((uint32_t *)dwViewIdents)[i] = (uint32_t)istate_get_int(s, "ident", i, "ident", 0);
    return DONE();
}

static int ident_list(istate *s, uint32_t ident, const char *key, long *out, int max)
{
    char buf[256];
    int i = find_section(s, "ident", "ident", (long)ident), n = 0;
    if (i < 0)
        return -1;
    snprintf(buf, sizeof buf, "%s", istate_get(s, "ident", i, key) ? istate_get(s, "ident", i, key) : "");
    for (char *save = NULL, *t = strtok_r(buf, ",", &save); t && n < max; t = strtok_r(NULL, ",", &save))
        out[n++] = strtol(t, NULL, 0);
    return n;
}

int32_t OBBERA350SPI_GetNumPossibleUnitsOfIdent(uint32_t uDeviceID, uint32_t dwIdent, uint8_t *bCountUnits)
{
    long list[32];
    OPEN(uDeviceID);
    int n = ident_list(s, dwIdent, "units", list, 32);
    if (n < 0)
        return FAIL(R_E_INVALIDARG);
    *bCountUnits = (uint8_t)n;
    return DONE();
}

int32_t OBBERA350SPI_GetPossibleViewUnits(uint32_t uDeviceID, uint32_t dwIdent, void *wUnitList, uint32_t uMaxLengthOut)
{
    long list[32];
    OPEN(uDeviceID);
    int n = ident_list(s, dwIdent, "units", list, 32);
    if (n < 0)
        return FAIL(R_E_INVALIDARG);
    for (int i = 0; i < n && (i + 1u) * 2 <= uMaxLengthOut; i++)
        ((uint16_t *)wUnitList)[i] = (uint16_t)list[i];
    return DONE();
}

int32_t OBBERA350SPI_GetNumRelationshipIdents(uint32_t uDeviceID, uint32_t dwViewIdent, uint16_t *bCount)
{
    long list[32];
    OPEN(uDeviceID);
    int n = ident_list(s, dwViewIdent, "related", list, 32);
    *bCount = (uint16_t)(n < 0 ? 0 : n);
    return DONE();
}

int32_t OBBERA350SPI_GetViewIdentRelationshipList(uint32_t uDeviceID, uint32_t dwViewIdent, void *out, uint32_t uMaxLengthOut)
{
    long list[32];
    OPEN(uDeviceID);
    int n = ident_list(s, dwViewIdent, "related", list, 32);
    for (int i = 0; i < n && (i + 1u) * 4 <= uMaxLengthOut; i++)
        ((uint32_t *)out)[i] = (uint32_t)list[i];
    return DONE();
}

/* ---------------------------------------------------------------- fuels */

/* [fuel] sections: id, type (0 oil, 1 gas, 2 solid), user, text, o2ref, co2max, losscoeff,
   particle, coeff (16 numbers); activefuel= of the box. An instrument whose file lists no fuel
   has its factory fuel: id 1, natural gas. */
static void factory_fuel(istate *s)
{
    if (istate_count(s, "fuel") == 0)
        istate_set_int(s, "fuel", istate_add(s, "fuel"), "id", 1);
}

int32_t OBBERA350SPI_GetFuelList(uint32_t uDeviceID, int8_t bApplication, uint32_t *wCount, void *wList, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    factory_fuel(s);
    uint32_t n = 0;
    for (int i = 0; i < istate_count(s, "fuel"); i++)
        if (n < uMaxLengthOut)
            ((uint16_t *)wList)[n++] = (uint16_t)istate_get_int(s, "fuel", i, "id", 0);
    *wCount = n;
    return DONE();
}

int32_t OBBERA350SPI_GetActiveFuelID(uint32_t uDeviceID, uint16_t *wFuelID)
{
    OPEN(uDeviceID);
    factory_fuel(s);
    *wFuelID = (uint16_t)get_long(s, c, "activefuel", istate_count(s, "fuel") ? istate_get_int(s, "fuel", 0, "id", 1) : 1);
    return DONE();
}

int32_t OBBERA350SPI_GetAppFuelData(uint32_t uDeviceID, uint16_t wActFuelID, TFUELFIX *t)
{
    OPEN(uDeviceID);
    factory_fuel(s);
    int i = find_section(s, "fuel", "id", wActFuelID);
    if (i < 0)
        return FAIL(R_E_INVALIDARG);
    memset(t, 0, sizeof *t);
    t->wFuelID = wActFuelID;
    t->byFuelType = (uint8_t)istate_get_int(s, "fuel", i, "type", 1);
    t->byUserFuel = (uint8_t)istate_get_int(s, "fuel", i, "user", 0);
    t->byLossCoeffType = (uint8_t)istate_get_int(s, "fuel", i, "losscoeff", 1);
    t->byParticle = (uint8_t)istate_get_int(s, "fuel", i, "particle", 0);
    t->fO2Ref = t->fO2RefDef = (float)istate_get_double(s, "fuel", i, "o2ref", 3);
    t->fCO2Max = t->fCO2MaxDef = (float)istate_get_double(s, "fuel", i, "co2max", 11.7);
    t->fO2RefDef = (float)istate_get_double(s, "fuel", i, "o2refdefault", t->fO2RefDef);
    t->fCO2MaxDef = (float)istate_get_double(s, "fuel", i, "co2maxdefault", t->fCO2MaxDef);
    const char *coeff = istate_get(s, "fuel", i, "coeff");
    for (int k = 0; coeff && *coeff && k < 16; k++) {
        char *end;
        t->fCoeff[k] = strtof(coeff, &end);
        coeff = *end == ',' ? end + 1 : end;
    }
    return DONE();
}

int32_t OBBERA350SPI_SetAppFuelData(uint32_t uDeviceID, TFUELFIX t)
{
    OPEN(uDeviceID);
    int i = find_section(s, "fuel", "id", t.wFuelID);
    char v[256];
    if (i < 0)
        return FAIL(R_E_INVALIDARG);
    snprintf(v, sizeof v, "%g", t.fO2Ref);
    istate_set(s, "fuel", i, "o2ref", v);
    snprintf(v, sizeof v, "%g", t.fCO2Max);
    istate_set(s, "fuel", i, "co2max", v);
    size_t o = 0;
    for (int k = 0; k < 16; k++)
        o += (size_t)snprintf(v + o, sizeof v - o, "%s%g", k ? "," : "", t.fCoeff[k]);
    istate_set(s, "fuel", i, "coeff", v);
    return save_free(s);
}

int32_t OBBERA350SPI_GetFuelText(uint32_t uDeviceID, uint16_t wFuelID, uint32_t *dwStringLength, uint16_t *szFuelText, uint32_t uMaxChars)
{
    OPEN(uDeviceID);
    factory_fuel(s);
    int i = find_section(s, "fuel", "id", wFuelID);
    put_text(szFuelText, uMaxChars, dwStringLength, i >= 0 && istate_get_int(s, "fuel", i, "user", 0) ? istate_get(s, "fuel", i, "text") : "");
    return DONE();
}
