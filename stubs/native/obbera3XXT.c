/* Stand-in for obbera3XXT (2010-family instruments: identity, boxes on the bus, modes and
   states). See obbera2010.h; the README describes the state file. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "obbera2010.h"

#define OPEN(id) conn_t *c; istate *s = dev_state(id, &c); if (!s) return R_E_HANDLE
#define DONE() (istate_free(s), R_OK)

int32_t OBBERA350SPI_SetTimeout(uint32_t uDeviceID, uint32_t dwTimeout) { return R_OK; }
int32_t OBBERA350SPI_StartLogging(uint32_t bDeleteFile) { return R_OK; }
int32_t OBBERA350SPI_SetLogCallback(void *callback) { return R_OK; }

int32_t OBBERA350SPI_Close(uint32_t uDeviceID)
{
    conn_t *c = dev_conn(uDeviceID);
    if (!c)
        return R_E_HANDLE;
    c->used = 0;
    return R_OK;
}

int32_t OBBERA350SPI_GetIdent(uint32_t uDeviceID, uint16_t *usObberaID)
{
    OPEN(uDeviceID);
    *usObberaID = (uint16_t)model_ident(istate_get(s, "device", 0, "model"));
    return DONE();
}

int32_t OBBERA350SPI_GetSerialNumber(uint32_t uDeviceID, uint32_t *uSerialNumber)
{
    OPEN(uDeviceID);
    *uSerialNumber = (uint32_t)strtoul(box_get(s, c, "serial"), NULL, 10);
    return DONE();
}

int32_t OBBERA350SPI_GetSerialNumberBox(uint32_t uDeviceID, uint32_t *dwSerialNumber)
{
    return OBBERA350SPI_GetSerialNumber(uDeviceID, dwSerialNumber);
}

int32_t OBBERA350SPI_GetSelectedBox(uint32_t uDeviceID, uint8_t *bBox)
{
    conn_t *c = dev_conn(uDeviceID);
    if (!c)
        return R_E_HANDLE;
    *bBox = (uint8_t)c->canid;
    return R_OK;
}

int32_t OBBERA350SPI_SetSelectedBox(uint32_t uDeviceID, uint8_t bBox)
{
    OPEN(uDeviceID);
    int known = bBox == 1 || find_section(s, "box", "canid", bBox) >= 0;
    istate_free(s);
    if (!known)
        return R_E_INVALIDARG;
    c->canid = bBox;
    c->folder_pos = c->place_pos = 0;
    return R_OK;
}

int32_t OBBERA350SPI_GetCanID(uint32_t uDeviceID, uint8_t *byCanID)
{
    return OBBERA350SPI_GetSelectedBox(uDeviceID, byCanID);
}

/* the boxes on the bus: the [box] sections; a 324 is one box with an integrated control unit */
int32_t OBBERA350SPI_GetBoxList(uint32_t uDeviceID, uint8_t *bCountBoxes, void *tDeviceType, uint32_t uMaxLengthOut)
{
    OPEN(uDeviceID);
    TDEVICETYPE *list = (TDEVICETYPE *)tDeviceType;
    int n = istate_count(s, "box");
    uint8_t k = 0;
    if (!strcmp(istate_get(s, "device", 0, "model"), "324") && n == 0) {
        list[0].byID = 1;
        list[0].deviceType = BOXTYPE_T350_CU;
        k = 1;
    }
    for (int i = 0; i < n && k < uMaxLengthOut; i++) {
        const char *type = istate_get(s, "box", i, "type");
        list[k].byID = (uint8_t)istate_get_int(s, "box", i, "canid", 2);
        list[k].deviceType = (uint8_t)(type && !strcmp(type, "330-2") ? BOXTYPE_T330_2 : type && !strcmp(type, "cu") ? BOXTYPE_T350_CU : BOXTYPE_T350_BOX);
        k++;
    }
    *bCountBoxes = k;
    return DONE();
}

int32_t OBBERA350SPI_GetBoxListCount(uint32_t uDeviceID, uint8_t *bCount)
{
    OPEN(uDeviceID);
    *bCount = (uint8_t)istate_count(s, "box");
    return DONE();
}

/* E_DEVICE_MODE: slave while a program holds the instrument; mode=slave in the file means that
   another program holds it */
int32_t OBBERA350SPI_GetDeviceMode(uint32_t uDeviceID, int8_t *eDeviceMode)
{
    OPEN(uDeviceID);
    const char *mode = box_get(s, c, "mode");
    *eDeviceMode = (int8_t)(mode && !strcmp(mode, "slave") ? 2 : c->mode);
    return DONE();
}

int32_t OBBERA350SPI_SetDeviceMode(uint32_t uDeviceID, int8_t eDeviceMode)
{
    conn_t *c = dev_conn(uDeviceID);
    if (!c)
        return R_E_HANDLE;
    c->mode = eDeviceMode == 3 ? 2 : eDeviceMode;
    return R_OK;
}

/* E_SYSCTRL_STATES from status= (down, up, off, accucharge; default up) */
int32_t OBBERA350SPI_GetSystemStatus(uint32_t uDeviceID, int8_t *bSysStatus)
{
    OPEN(uDeviceID);
    const char *status = box_get(s, c, "status");
    *bSysStatus = !status ? 1 : !strcmp(status, "down") ? 0 : !strcmp(status, "off") ? 2 : !strcmp(status, "accucharge") ? 3 : 1;
    return DONE();
}

int32_t OBBERA350SPI_SetShutdown(uint32_t uDeviceID, uint8_t byState)
{
    OPEN(uDeviceID);
    box_set(s, c, "status", "up");
    return save_free(s);
}

/* the measurement the box runs (E_MEAS_TYPE, measurement=) */
int32_t OBBERA350SPI_GetCurrentMeasurement(uint32_t uDeviceID, uint8_t *bActualMesssType)
{
    OPEN(uDeviceID);
    const char *m = box_get(s, c, "measurement");
    *bActualMesssType = (uint8_t)(m ? atoi(m) : 1);
    return DONE();
}

int32_t OBBERA350SPI_SetCurrentMeasurement(uint32_t uDeviceID, uint8_t bActualMesssType)
{
    OPEN(uDeviceID);
    char v[8];
    snprintf(v, sizeof v, "%d", (int8_t)bActualMesssType);
    box_set(s, c, "measurement", v);
    return save_free(s);
}

int32_t OBBERA350SPI_GetApplication(uint32_t uDeviceID, int8_t *bApplication)
{
    OPEN(uDeviceID);
    const char *a = box_get(s, c, "application");
    *bApplication = (int8_t)(a ? atoi(a) : 0);
    return DONE();
}

/* MEAS_STATUS: measstate= (MEAS_VIEW_STATES, 1 idle, 2 running), measprogstate= (E_MEASPROG_STATE),
   the progress of the phase (phasedone= of phasetotal=) */
int32_t OBBERA350SPI_GetMeasStatus(uint32_t uDeviceID, MEAS_STATUS *tMeasStatus)
{
    OPEN(uDeviceID);
    const char *v;
    tMeasStatus->byMeasState = (uint8_t)((v = box_get(s, c, "measstate")) ? atoi(v) : 1);
    tMeasStatus->byMeasProgState = (uint8_t)((v = box_get(s, c, "measprogstate")) ? atoi(v) : 0);
    tMeasStatus->dwMaxValue = (uint32_t)((v = box_get(s, c, "phasetotal")) ? atoi(v) : 0);
    tMeasStatus->dwCurrentValue = (uint32_t)((v = box_get(s, c, "phaseleft")) ? atoi(v) : 0);
    return DONE();
}

/* E_MEAS_ACTION: start 0, stop 1, cancel 2, zero 3, rinse 4 */
int32_t OBBERA350SPI_SetMeasStatus(uint32_t uDeviceID, MEAS_STATUS tMeasStatus)
{
    static const char *states[] = { "2", "1", "1", "5", "4" };   /* running, idle, idle, zeroing, rinsing */
    if ((int8_t)tMeasStatus.byMeasState < 0 || tMeasStatus.byMeasState > 4)
        return R_E_INVALIDARG;
    OPEN(uDeviceID);
    box_set(s, c, "measstate", states[tMeasStatus.byMeasState]);
    return save_free(s);
}
