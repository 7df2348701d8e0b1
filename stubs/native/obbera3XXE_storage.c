/* Stand-in for obbera3XXE (2010-family instruments): folders, measuring places and stored
   protocols of the selected box, kept in the state file as [folder], [place] and [protocol]
   sections (box N: [folder:N] ...). See obbera2010.h; the README describes the sections. */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "obbera2010.h"

#define OPEN(id) conn_t *c; istate *s = dev_state(id, &c); if (!s) return R_E_HANDLE
#define DONE() (istate_free(s), R_OK)
#define FAIL(r) (istate_free(s), (r))

typedef struct { char folder[40], place[40], protocol[40]; } secs_t;
/* opens the instrument and names the sections of the selected box */
#define OPEN_BOX(id) OPEN(id); secs_t n; secs(c, &n)

static void secs(const conn_t *c, secs_t *n)
{
    box_section(c, "folder", n->folder, sizeof n->folder);
    box_section(c, "place", n->place, sizeof n->place);
    box_section(c, "protocol", n->protocol, sizeof n->protocol);
}

static int place_index(istate *s, const char *sec, uint32_t folder, uint32_t place)
{
    int n = istate_count(s, sec);
    for (int i = 0; i < n; i++)
        if (istate_get_int(s, sec, i, "folder", -1) == (long)folder && istate_get_int(s, sec, i, "id", -1) == (long)place)
            return i;
    return -1;
}

static int protocol_index(istate *s, const char *sec, FILEPOSINFO p)
{
    int n = istate_count(s, sec);
    for (int i = 0; i < n; i++)
        if (istate_get_int(s, sec, i, "folder", -1) == (long)p.dwFolderNr && istate_get_int(s, sec, i, "place", -1) == (long)p.dwMeasPlaceNr
            && istate_get_int(s, sec, i, "id", -1) == (long)p.dwProtNr)
            return i;
    return -1;
}

static long next_id(istate *s, const char *sec, const char *key, long folder)
{
    long id = 0;
    int n = istate_count(s, sec);
    for (int i = 0; i < n; i++)
        if (folder < 0 || istate_get_int(s, sec, i, "folder", -1) == folder)
            if (istate_get_int(s, sec, i, key, 0) > id)
                id = istate_get_int(s, sec, i, key, 0);
    return id + 1;
}

static void set_long(istate *s, const char *sec, int i, const char *key, long v)
{
    istate_set_int(s, sec, i, key, v);
}

/* ---------------------------------------------------------------- folders */

static void read_folder(istate *s, const char *sec, int i, FOLDERINFO *f)
{
    memset(f, 0, sizeof *f);
    f->dwFolderNr = (uint32_t)istate_get_int(s, sec, i, "id", 0);
    get_text(s, sec, i, "name", f->ecFolderName, 21);
    get_text(s, sec, i, "contact", f->ecContactName, 21);
    get_text(s, sec, i, "street", f->ecStreet, 21);
    get_text(s, sec, i, "zip", f->ecZIPCode, 11);
    get_text(s, sec, i, "city", f->ecCity, 21);
}

static void write_folder(istate *s, const char *sec, int i, const FOLDERINFO *f)
{
    set_text(s, sec, i, "name", f->ecFolderName, 21);
    set_text(s, sec, i, "contact", f->ecContactName, 21);
    set_text(s, sec, i, "street", f->ecStreet, 21);
    set_text(s, sec, i, "zip", f->ecZIPCode, 11);
    set_text(s, sec, i, "city", f->ecCity, 21);
}

static void read_folder2s(istate *s, const char *sec, int i, FOLDERINFO2S *f)
{
    memset(f, 0, sizeof *f);
    read_folder(s, sec, i, &f->folderInfo);
    get_text(s, sec, i, "firstname", f->ecCustomerFirstName, 21);
    get_text(s, sec, i, "lastname", f->ecCustomerLastName, 21);
    get_text(s, sec, i, "country", f->ecCountry, 21);
    get_text(s, sec, i, "phone", f->ecPhoneNumber, 21);
    get_text(s, sec, i, "email", f->ecEmail, 71);
}

static void write_folder2s(istate *s, const char *sec, int i, const FOLDERINFO2S *f)
{
    write_folder(s, sec, i, &f->folderInfo);
    set_text(s, sec, i, "firstname", f->ecCustomerFirstName, 21);
    set_text(s, sec, i, "lastname", f->ecCustomerLastName, 21);
    set_text(s, sec, i, "country", f->ecCountry, 21);
    set_text(s, sec, i, "phone", f->ecPhoneNumber, 21);
    set_text(s, sec, i, "email", f->ecEmail, 71);
}

/* the next folder of the listing (WhichFile: 0 first, 1 next); -1 at its end */
static int load_folder(istate *s, conn_t *c, int8_t which)
{
    secs_t n;
    secs(c, &n);
    c->folder_pos = which == 0 ? 0 : c->folder_pos + 1;
    return c->folder_pos < istate_count(s, n.folder) ? c->folder_pos : -1;
}


int32_t OBBERA350SPI_GetLoadFolder2s(uint32_t uDeviceID, int8_t WhichFile, FOLDERINFO2S *tFolderInfo2s)
{
    OPEN_BOX(uDeviceID);
    int i = load_folder(s, c, WhichFile);
    if (i < 0) {
        memset(tFolderInfo2s, 0, sizeof *tFolderInfo2s);
        tFolderInfo2s->folderInfo.dwFolderNr = NONE_NR;
    } else
        read_folder2s(s, n.folder, i, tFolderInfo2s);
    return DONE();
}


int32_t OBBERA350SPI_GetFolder2s(uint32_t uDeviceID, uint32_t dwFolder, FOLDERINFO2S *tFolderInfo2s)
{
    OPEN_BOX(uDeviceID);
    int i = find_section(s, n.folder, "id", dwFolder);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    read_folder2s(s, n.folder, i, tFolderInfo2s);
    return DONE();
}

int32_t OBBERA350SPI_SetFolder(uint32_t uDeviceID, FOLDERINFO tFolderInfo)
{
    OPEN_BOX(uDeviceID);
    int i = find_section(s, n.folder, "id", tFolderInfo.dwFolderNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_folder(s, n.folder, i, &tFolderInfo);
    return save_free(s);
}

int32_t OBBERA350SPI_SetFolder2s(uint32_t uDeviceID, FOLDERINFO2S tFolderInfo)
{
    OPEN_BOX(uDeviceID);
    int i = find_section(s, n.folder, "id", tFolderInfo.folderInfo.dwFolderNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_folder2s(s, n.folder, i, &tFolderInfo);
    return save_free(s);
}

static int create_folder(istate *s, const conn_t *c, uint32_t *id)
{
    secs_t n;
    secs(c, &n);
    *id = (uint32_t)next_id(s, n.folder, "id", -1);
    int i = istate_add(s, n.folder);
    set_long(s, n.folder, i, "id", *id);
    return i;
}

int32_t OBBERA350SPI_GetCreateFolder(uint32_t uDeviceID, FOLDERINFO tFolderInfo, uint32_t *dwFolderID)
{
    OPEN_BOX(uDeviceID);
    write_folder(s, n.folder, create_folder(s, c, dwFolderID), &tFolderInfo);
    return save_free(s);
}

int32_t OBBERA350SPI_GetCreateFolder2s(uint32_t uDeviceID, FOLDERINFO2S tFolderInfo2s, uint32_t *dwFolderID)
{
    OPEN_BOX(uDeviceID);
    write_folder2s(s, n.folder, create_folder(s, c, dwFolderID), &tFolderInfo2s);
    return save_free(s);
}

/* E_REMOVEOPERATION: 0 the folder with its places and protocols, 1 only its places and
   protocols, 2 every folder of the box */
int32_t OBBERA350SPI_SetRemoveFolder(uint32_t uDeviceID, int8_t bRemoveOperation, uint32_t dwFolderID)
{
    OPEN_BOX(uDeviceID);
    int i = find_section(s, n.folder, "id", dwFolderID);
    if (i < 0 && bRemoveOperation != 2)
        return FAIL(R_DATA_MISSING);
    if (bRemoveOperation != 1)
        for (int j = istate_count(s, n.folder) - 1; j >= 0; j--)
            if (bRemoveOperation == 2 || j == i)
                istate_remove(s, n.folder, j);
    const char *list[] = { n.place, n.protocol };
    for (int k = 0; k < 2; k++)
        for (int j = istate_count(s, list[k]) - 1; j >= 0; j--)
            if (bRemoveOperation == 2 || istate_get_int(s, list[k], j, "folder", -1) == (long)dwFolderID)
                istate_remove(s, list[k], j);
    return save_free(s);
}

/* ---------------------------------------------------------------- measuring places */

static void read_place(istate *s, const char *sec, int i, MEASPLACEINFO *m)
{
    memset(m, 0, sizeof *m);
    m->stMeasPlaceHeader.dwFolderNr = (uint32_t)istate_get_int(s, sec, i, "folder", 0);
    m->stMeasPlaceHeader.dwMeasPlaceNr = (uint32_t)istate_get_int(s, sec, i, "id", 0);
    m->stMeasPlaceHeader.eApplication = (int8_t)istate_get_int(s, sec, i, "application", 0);
    get_text(s, sec, i, "name", m->stMeasPlaceHeader.ecName, 21);
    m->stDimensions.byTubeType = (uint8_t)istate_get_int(s, sec, i, "tube", 1);
    m->stDimensions.tVal1 = get_measvalue(s, sec, i, "dim1", 0.15f, -2, 64);
    m->stDimensions.tVal2 = get_measvalue(s, sec, i, "dim2", 0, -2, 64);
    m->stMeasParams.bySystemType = (uint8_t)istate_get_int(s, sec, i, "system", 0);
    m->stMeasParams.fuelID = (uint16_t)istate_get_int(s, sec, i, "fuel", 1);
    m->stMeasParams.fKFactor = (float)istate_get_double(s, sec, i, "kfactor", 1.0);
    m->stMeasParams.tPitotTubeFactor = get_measvalue(s, sec, i, "pitot", 0.67f, -2, 99);
    m->stMeasParams.tVLTemp = get_measvalue(s, sec, i, "airtemp", 20, -1, 1);
    m->stMeasParams.tVLHumidity = get_measvalue(s, sec, i, "humidity", 50, -1, 4);
    m->stMeasParams.tVLDewPoint = get_measvalue(s, sec, i, "dewpoint", 9.3f, -1, 1);
    m->stMeasParams.tPressureAbs = get_measvalue(s, sec, i, "pabs", 1013, 0, 24);
    m->stMeasParams.tPressureBarom = get_measvalue(s, sec, i, "pbaro", 1013, 0, 24);
    m->stMeasParams.tPressureDiff = get_measvalue(s, sec, i, "pdiff", 0, 0, 24);
    m->stMeasParams.tAltitude = get_measvalue(s, sec, i, "altitude", 0, 0, 64);
}

static void write_place(istate *s, const char *sec, int i, const MEASPLACEINFO *m)
{
    set_long(s, sec, i, "application", m->stMeasPlaceHeader.eApplication);
    set_text(s, sec, i, "name", m->stMeasPlaceHeader.ecName, 21);
    set_long(s, sec, i, "tube", m->stDimensions.byTubeType);
    set_measvalue(s, sec, i, "dim1", m->stDimensions.tVal1);
    set_measvalue(s, sec, i, "dim2", m->stDimensions.tVal2);
    set_long(s, sec, i, "system", m->stMeasParams.bySystemType);
    set_long(s, sec, i, "fuel", m->stMeasParams.fuelID);
    char v[32];
    snprintf(v, sizeof v, "%g", m->stMeasParams.fKFactor);
    istate_set(s, sec, i, "kfactor", v);
    set_measvalue(s, sec, i, "pitot", m->stMeasParams.tPitotTubeFactor);
    set_measvalue(s, sec, i, "airtemp", m->stMeasParams.tVLTemp);
    set_measvalue(s, sec, i, "humidity", m->stMeasParams.tVLHumidity);
    set_measvalue(s, sec, i, "dewpoint", m->stMeasParams.tVLDewPoint);
    set_measvalue(s, sec, i, "pabs", m->stMeasParams.tPressureAbs);
    set_measvalue(s, sec, i, "pbaro", m->stMeasParams.tPressureBarom);
    set_measvalue(s, sec, i, "pdiff", m->stMeasParams.tPressureDiff);
    set_measvalue(s, sec, i, "altitude", m->stMeasParams.tAltitude);
}

static void read_place2s(istate *s, const char *sec, int i, MEASPLACEINFO2S *m)
{
    memset(m, 0, sizeof *m);
    read_place(s, sec, i, &m->stMeasPlaceInfo);
    get_text(s, sec, i, istate_get(s, sec, i, "displayname") ? "displayname" : "name", m->ecName, 21);
    m->dwExtraDataFlags = istate_get(s, sec, i, "comment") ? 1u : 0u;
}

static void write_place2s(istate *s, const char *sec, int i, const MEASPLACEINFO2S *m)
{
    write_place(s, sec, i, &m->stMeasPlaceInfo);
    set_text(s, sec, i, "displayname", m->ecName, 21);
}

/* the next place of a folder's listing; -1 at its end */
static int load_place(istate *s, conn_t *c, int8_t which, uint32_t folder)
{
    secs_t n;
    secs(c, &n);
    int count = istate_count(s, n.place);
    int i = which == 0 ? 0 : c->place_pos + 1;
    for (; i < count; i++)
        if (istate_get_int(s, n.place, i, "folder", -1) == (long)folder)
            return c->place_pos = i;
    return -1;
}


int32_t OBBERA350SPI_GetLoadMeasplace2s(uint32_t uDeviceID, int8_t WhichFile, uint32_t dwFolderID, MEASPLACEINFO2S *tMeasPlaceInfo2s)
{
    OPEN_BOX(uDeviceID);
    int i = load_place(s, c, WhichFile, dwFolderID);
    if (i < 0) {
        memset(tMeasPlaceInfo2s, 0, sizeof *tMeasPlaceInfo2s);
        tMeasPlaceInfo2s->stMeasPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr = NONE_NR;
    } else
        read_place2s(s, n.place, i, tMeasPlaceInfo2s);
    return DONE();
}


int32_t OBBERA350SPI_GetMeasPlace2s(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID, MEASPLACEINFO2S *tMeasPlaceInfo2s)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, dwFolderID, dwMeasPlaceID);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    read_place2s(s, n.place, i, tMeasPlaceInfo2s);
    return DONE();
}

/* the defaults a new place gets (all keys absent) */

int32_t OBBERA350SPI_GetDefaultMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S *tMeasPlaceInfo2s)
{
    OPEN(uDeviceID);
    int i = istate_add(s, "default place");
    read_place2s(s, "default place", i, tMeasPlaceInfo2s);
    return DONE();   /* not saved: the added section only served the defaults */
}

int32_t OBBERA350SPI_SetMeasPlace(uint32_t uDeviceID, MEASPLACEINFO tMeasPlaceInfo)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, tMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr, tMeasPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_place(s, n.place, i, &tMeasPlaceInfo);
    return save_free(s);
}

int32_t OBBERA350SPI_SetMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, tMeasPlaceInfo2s.stMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr, tMeasPlaceInfo2s.stMeasPlaceInfo.stMeasPlaceHeader.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_place2s(s, n.place, i, &tMeasPlaceInfo2s);
    return save_free(s);
}

static int create_place(istate *s, const conn_t *c, uint32_t folder, uint32_t *id)
{
    secs_t n;
    secs(c, &n);
    if (find_section(s, n.folder, "id", folder) < 0)
        return -1;
    *id = (uint32_t)next_id(s, n.place, "id", folder);
    int i = istate_add(s, n.place);
    set_long(s, n.place, i, "folder", folder);
    set_long(s, n.place, i, "id", *id);
    return i;
}

int32_t OBBERA350SPI_GetCreateMeasPlace(uint32_t uDeviceID, MEASPLACEINFO tMeasPlaceInfo, uint32_t *dwMeasPlaceID)
{
    OPEN_BOX(uDeviceID);
    int i = create_place(s, c, tMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr, dwMeasPlaceID);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_place(s, n.place, i, &tMeasPlaceInfo);
    return save_free(s);
}

int32_t OBBERA350SPI_GetCreateMeasPlace2s(uint32_t uDeviceID, MEASPLACEINFO2S tMeasPlaceInfo2s, uint32_t *dwMeasPlaceID)
{
    OPEN_BOX(uDeviceID);
    int i = create_place(s, c, tMeasPlaceInfo2s.stMeasPlaceInfo.stMeasPlaceHeader.dwFolderNr, dwMeasPlaceID);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    write_place2s(s, n.place, i, &tMeasPlaceInfo2s);
    return save_free(s);
}

int32_t OBBERA350SPI_SetRemoveMeasplace(uint32_t uDeviceID, int8_t bRemoveOperation, uint32_t dwFolderID, uint32_t dwMeasplaceID)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, dwFolderID, dwMeasplaceID);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    istate_remove(s, n.place, i);
    for (int j = istate_count(s, n.protocol) - 1; j >= 0; j--)
        if (istate_get_int(s, n.protocol, j, "folder", -1) == (long)dwFolderID && istate_get_int(s, n.protocol, j, "place", -1) == (long)dwMeasplaceID)
            istate_remove(s, n.protocol, j);
    return save_free(s);
}

/* the comment of a place (300-2018) */
int32_t OBBERA350SPI_GetMeasplaceCommentExtras(uint32_t uDeviceID, MEASPLACEPOS tMeasPlacePos, TMEASPLACEEXTRA_COMMENTANDPOS *t)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, tMeasPlacePos.dwFolderNr, tMeasPlacePos.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    memset(t, 0, sizeof *t);
    t->dwFolderNr = tMeasPlacePos.dwFolderNr;
    t->dwMeasPlaceNr = tMeasPlacePos.dwMeasPlaceNr;
    get_text(s, n.place, i, "comment", t->tMeasplaceExtraComment.ecComment, 161);
    return DONE();
}

int32_t OBBERA350SPI_SetMeasplaceCommentExtras(uint32_t uDeviceID, TMEASPLACEEXTRA_COMMENTANDPOS t)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, t.dwFolderNr, t.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    set_text(s, n.place, i, "comment", t.tMeasplaceExtraComment.ecComment, 161);
    return save_free(s);
}

/* the equipment (gas meter) extras of a place: counter=, equipname= */
static int32_t get_equipment(uint32_t id, MEASPLACEPOS pos, uint32_t *folder, uint32_t *place, TEQUIPMENTDATAEXTRAS *e)
{
    OPEN_BOX(id);
    int i = place_index(s, n.place, pos.dwFolderNr, pos.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    *folder = pos.dwFolderNr;
    *place = pos.dwMeasPlaceNr;
    memset(e, 0, sizeof *e);
    e->tMeasExtra.dwMemId = 49;   /* E_MEMEXTRAID.EQUIPMENTDATA_NEW */
    e->tMeasExtra.wItemSize = (uint16_t)sizeof *e;
    get_text(s, n.place, i, "counter", e->ecCounterNr, 21);
    get_text(s, n.place, i, "equipname", e->ecName, 21);
    return DONE();
}

static int32_t set_equipment(uint32_t id, uint32_t folder, uint32_t place, const TEQUIPMENTDATAEXTRAS *e)
{
    OPEN_BOX(id);
    int i = place_index(s, n.place, folder, place);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    set_text(s, n.place, i, "counter", e->ecCounterNr, 21);
    set_text(s, n.place, i, "equipname", e->ecName, 21);
    return save_free(s);
}

int32_t OBBERA350SPI_GetMeasplaceEquipmentExtras(uint32_t uDeviceID, MEASPLACEPOS pos, DP_MEASPLACE_EXTRAS_EQUIPMENT *t) { return get_equipment(uDeviceID, pos, &t->dwFolderNr, &t->dwMeasPlaceNr, &t->stEquipmentDataExtras); }
int32_t OBBERA350SPI_GetMeasplaceEquipmentExtrasNew(uint32_t uDeviceID, MEASPLACEPOS pos, DP_MEASPLACE_EXTRAS_EQUIP_NEW *t) { return get_equipment(uDeviceID, pos, &t->dwFolderNr, &t->dwMeasPlaceNr, &t->stEquipmentDataExtras); }
int32_t OBBERA350SPI_SetMeasplaceEquipmentExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_EQUIPMENT t) { return set_equipment(uDeviceID, t.dwFolderNr, t.dwMeasPlaceNr, &t.stEquipmentDataExtras); }
int32_t OBBERA350SPI_SetMeasplaceEquipmentExtrasNew(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_EQUIP_NEW t) { return set_equipment(uDeviceID, t.dwFolderNr, t.dwMeasPlaceNr, &t.stEquipmentDataExtras); }

/* the boiler and burner extras of a place: boilerbrand=, boilermodel=, boilerserial=,
   burnerbrand=, burnermodel=, injector=, power=, boilertype=, smokeoutlet= */
static const char *g_french_texts[] = { "boilerbrand", "boilermodel", "boilerserial", "burnerbrand", "burnermodel", "injector" };

static uint16_t *french_text(TPROTOEXTRA_FRENCH_MPL *f, int k)
{
    uint16_t *texts[] = { f->ecBoilerBrand, f->ecBoilerModel, f->ecSerialNumber, f->ecBurnerBrand, f->ecBurnerModel, f->ecInjectorType };
    return texts[k];
}

int32_t OBBERA350SPI_GetMeasplaceFrenchExtras(uint32_t uDeviceID, MEASPLACEPOS pos, DP_MEASPLACE_EXTRAS_FRENCH *t)
{
    OPEN_BOX(uDeviceID);
    int i = place_index(s, n.place, pos.dwFolderNr, pos.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    memset(t, 0, sizeof *t);
    t->dwFolderNr = pos.dwFolderNr;
    t->dwMeasPlaceNr = pos.dwMeasPlaceNr;
    for (int k = 0; k < 6; k++)
        get_text(s, n.place, i, g_french_texts[k], french_text(&t->stFrenchMeasPlaceDataExtras, k), 21);
    t->stFrenchMeasPlaceDataExtras.fPower = (float)istate_get_double(s, n.place, i, "power", 0);
    t->stFrenchMeasPlaceDataExtras.byBoilerType = (uint8_t)istate_get_int(s, n.place, i, "boilertype", 0);
    t->stFrenchMeasPlaceDataExtras.bySmokeOutletType = (uint8_t)istate_get_int(s, n.place, i, "smokeoutlet", 0);
    return DONE();
}

int32_t OBBERA350SPI_SetMeasplaceFrenchExtras(uint32_t uDeviceID, DP_MEASPLACE_EXTRAS_FRENCH t)
{
    OPEN_BOX(uDeviceID);
    char v[32];
    int i = place_index(s, n.place, t.dwFolderNr, t.dwMeasPlaceNr);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    for (int k = 0; k < 6; k++)
        set_text(s, n.place, i, g_french_texts[k], french_text(&t.stFrenchMeasPlaceDataExtras, k), 21);
    snprintf(v, sizeof v, "%g", t.stFrenchMeasPlaceDataExtras.fPower);
    istate_set(s, n.place, i, "power", v);
    istate_set_int(s, n.place, i, "boilertype", t.stFrenchMeasPlaceDataExtras.byBoilerType);
    istate_set_int(s, n.place, i, "smokeoutlet", t.stFrenchMeasPlaceDataExtras.bySmokeOutletType);
    return save_free(s);
}

/* the active measuring place (activefolder=, activeplace= of the box; if none is set, the first
   place) */
int32_t OBBERA350SPI_GetActiveElements(uint32_t uDeviceID, FILEPOSINFO *tFileposInfo)
{
    OPEN_BOX(uDeviceID);
    const char *f = box_get(s, c, "activefolder"), *p = box_get(s, c, "activeplace");
    int first = istate_count(s, n.place) > 0 ? 0 : -1;
    tFileposInfo->dwFolderNr = f ? (uint32_t)atol(f) : first < 0 ? NONE_NR : (uint32_t)istate_get_int(s, n.place, 0, "folder", 0);
    tFileposInfo->dwMeasPlaceNr = p ? (uint32_t)atol(p) : first < 0 ? NONE_NR : (uint32_t)istate_get_int(s, n.place, 0, "id", 0);
    tFileposInfo->dwProtNr = NONE_NR;
    return DONE();
}

int32_t OBBERA350SPI_SetActiveMeasplace(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID)
{
    OPEN_BOX(uDeviceID);
    if (place_index(s, n.place, dwFolderID, dwMeasPlaceID) < 0)
        return FAIL(R_DATA_MISSING);
    char v[16];
    snprintf(v, sizeof v, "%u", dwFolderID);
    box_set(s, c, "activefolder", v);
    snprintf(v, sizeof v, "%u", dwMeasPlaceID);
    box_set(s, c, "activeplace", v);
    return save_free(s);
}

/* the unit of a quantity (SystemUnitType: 1 length, 2 area, 3 temperature, 4 pressure) */
int32_t OBBERA350SPI_GetPhysvalBaseunitsInfo(uint32_t uDeviceID, uint32_t dwViewIdent, uint16_t *wActualUnit)
{
    static const uint16_t units[] = { 0, 64, 87, 1, 24 };   /* Einheit: Meter, SquareMeter, GradC, hPa */
    if (dwViewIdent < 1 || dwViewIdent > 4)
        return R_E_INVALIDARG;
    *wActualUnit = units[dwViewIdent];
    return R_OK;
}

/* the plain forms: the 2s forms without their extra fields */
int32_t OBBERA350SPI_GetLoadFolder(uint32_t uDeviceID, int8_t WhichFile, FOLDERINFO *tFolderInfo)
{
    FOLDERINFO2S f;
    int32_t r = OBBERA350SPI_GetLoadFolder2s(uDeviceID, WhichFile, &f);
    *tFolderInfo = f.folderInfo;
    return r;
}
int32_t OBBERA350SPI_GetFolder(uint32_t uDeviceID, uint32_t dwFolder, FOLDERINFO *tFolderInfo)
{
    FOLDERINFO2S f;
    int32_t r = OBBERA350SPI_GetFolder2s(uDeviceID, dwFolder, &f);
    *tFolderInfo = f.folderInfo;
    return r;
}
int32_t OBBERA350SPI_GetLoadMeasplace(uint32_t uDeviceID, int8_t WhichFile, uint32_t dwFolderID, MEASPLACEINFO *tMeasPlaceInfo)
{
    MEASPLACEINFO2S m;
    int32_t r = OBBERA350SPI_GetLoadMeasplace2s(uDeviceID, WhichFile, dwFolderID, &m);
    *tMeasPlaceInfo = m.stMeasPlaceInfo;
    return r;
}
int32_t OBBERA350SPI_GetMeasPlace(uint32_t uDeviceID, uint32_t dwFolderID, uint32_t dwMeasPlaceID, MEASPLACEINFO *tMeasPlaceInfo)
{
    MEASPLACEINFO2S m;
    int32_t r = OBBERA350SPI_GetMeasPlace2s(uDeviceID, dwFolderID, dwMeasPlaceID, &m);
    *tMeasPlaceInfo = m.stMeasPlaceInfo;
    return r;
}
int32_t OBBERA350SPI_GetDefaultMeasPlace(uint32_t uDeviceID, MEASPLACEINFO *tMeasPlaceInfo)
{
    MEASPLACEINFO2S m;
    int32_t r = OBBERA350SPI_GetDefaultMeasPlace2s(uDeviceID, &m);
    *tMeasPlaceInfo = m.stMeasPlaceInfo;
    return r;
}

/* ---------------------------------------------------------------- protocols */

/* channels= "ident/unit/exponent,..." (ident decimal or 0x...); values= rows separated by ';',
   values by ','. The instrument puts its dilution channel first (E_CHAN_FLAGS.DILUTION_INFO,
   dilution= of the protocol, 1 by default) and adds a time channel (IDENT_TIME, seconds since
   1980) at the end. */
static int parse_channels(const char *text, TMEMCHAN *out, int max)
{
    char buf[1024];
    int n = 0;
    snprintf(buf, sizeof buf, "%s", text ? text : "");
    for (char *save = NULL, *t = strtok_r(buf, ",", &save); t && n < max; t = strtok_r(NULL, ",", &save)) {
        unsigned long ident = strtoul(t, &t, 0);
        int unit = 0, exp = 0;
        sscanf(t, "/%d/%d", &unit, &exp);
        memset(&out[n], 0, sizeof out[n]);
        out[n].dwIdent = (uint32_t)ident;
        out[n].wUnit = (uint16_t)unit;
        out[n].byExp = (int8_t)exp;
        n++;
    }
    return n;
}

static int row_count(const char *values)
{
    int rows = values && *values ? 1 : 0;
    for (const char *p = values; p && *p; p++)
        if (*p == ';') rows++;
    return rows;
}

/* the values of one row; returns how many */
static int row_values(const char *values, int row, float *out, int max)
{
    const char *p = values;
    for (int r = 0; r < row && p; r++) {
        p = strchr(p, ';');
        if (p) p++;
    }
    int n = 0;
    while (p && *p && *p != ';' && n < max) {
        char *end;
        out[n++] = strtof(p, &end);
        p = *end == ',' ? end + 1 : end;
    }
    return n;
}

static int64_t protocol_start(istate *s, const char *sec, int i)
{
    return parse_time(istate_get(s, sec, i, "start"));
}

static int64_t protocol_end(istate *s, const char *sec, int i)
{
    const char *end = istate_get(s, sec, i, "end");
    if (end)
        return parse_time(end);
    int rows = row_count(istate_get(s, sec, i, "values"));
    return protocol_start(s, sec, i) + (rows > 1 ? (int64_t)(rows - 1) * istate_get_int(s, sec, i, "cycle", 1000) / 1000 : 0);
}

static void read_protocol(istate *s, const char *sec, int i, TMEMPROT *p)
{
    TMEMCHAN chans[64];
    memset(p, 0, sizeof *p);
    p->stFilePosInfo.dwFolderNr = (uint32_t)istate_get_int(s, sec, i, "folder", 0);
    p->stFilePosInfo.dwMeasPlaceNr = (uint32_t)istate_get_int(s, sec, i, "place", 0);
    p->stFilePosInfo.dwProtNr = (uint32_t)istate_get_int(s, sec, i, "id", 0);
    p->byProtType = (uint8_t)istate_get_int(s, sec, i, "type", 0);
    p->bySubProtType = (uint8_t)istate_get_int(s, sec, i, "subtype", 1);
    p->StartTime = to_filetime(protocol_start(s, sec, i));
    p->EndTime = to_filetime(protocol_end(s, sec, i));
    int rows = row_count(istate_get(s, sec, i, "values"));
    int chans_n = parse_channels(istate_get(s, sec, i, "channels"), chans, 64);
    p->byNumChannels = (uint8_t)(1 + chans_n + (rows > 0 ? 1 : 0));
    p->dwNumVal = (uint32_t)rows;
    p->dwCycle = (uint32_t)istate_get_int(s, sec, i, "cycle", 1000);
    p->fuelID = (uint16_t)istate_get_int(s, sec, i, "fuel", 1);
    p->dwAddProtDataLength = istate_get(s, sec, i, "identnumber") ? (uint32_t)(sizeof(TMEASEXTRAS) + sizeof(TDEVICE_IDENTIFY_NUMBER)) : 0;
}

int32_t OBBERA350SPI_GetLoadProtHeader(uint32_t uDeviceID, FILEPOSINFOADD tFilePosInfoAdd, TMEMPROT *tMemProt)
{
    OPEN_BOX(uDeviceID);
    FILEPOSINFO pos = tFilePosInfoAdd.stFilePosInfo;
    int count = istate_count(s, n.protocol), found = -1;
    long after = tFilePosInfoAdd.byType == 0 ? -1 : (long)pos.dwProtNr;
    for (int i = 0; i < count; i++) {
        long id = istate_get_int(s, n.protocol, i, "id", 0);
        if (istate_get_int(s, n.protocol, i, "folder", -1) == (long)pos.dwFolderNr && istate_get_int(s, n.protocol, i, "place", -1) == (long)pos.dwMeasPlaceNr
            && id > after && (found < 0 || id < istate_get_int(s, n.protocol, found, "id", 0)))
            found = i;
    }
    if (found < 0) {
        memset(tMemProt, 0, sizeof *tMemProt);
        tMemProt->stFilePosInfo.dwProtNr = NONE_NR;
    } else
        read_protocol(s, n.protocol, found, tMemProt);
    return DONE();
}

int32_t OBBERA350SPI_GetProtocolHeader(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, TMEMPROT *tTMemProt)
{
    OPEN_BOX(uDeviceID);
    int i = protocol_index(s, n.protocol, tFilePosInfo);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    read_protocol(s, n.protocol, i, tTMemProt);
    return DONE();
}

int32_t OBBERA350SPI_GetProtocolChans(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, void *tMemChannels, uint32_t uMaxLengthOut)
{
    OPEN_BOX(uDeviceID);
    int i = protocol_index(s, n.protocol, tFilePosInfo);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    TMEMCHAN chans[66];
    int k = 1 + parse_channels(istate_get(s, n.protocol, i, "channels"), chans + 1, 64);
    int rows = row_count(istate_get(s, n.protocol, i, "values"));
    memset(&chans[0], 0, sizeof chans[0]);
    chans[0].byFlags = CHANFLAG_DILUTION_INFO;
    chans[0].fMeanVal = (float)istate_get_double(s, n.protocol, i, "dilution", 1);
    for (int ch = 1; ch < k; ch++) {
        float sum = 0, v[64];
        for (int r = 0; r < rows; r++)
            if (row_values(istate_get(s, n.protocol, i, "values"), r, v, 64) >= ch)
                sum += v[ch - 1];
        chans[ch].fMeanVal = rows ? sum / rows : 0;
    }
    if (rows > 0) {
        memset(&chans[k], 0, sizeof chans[k]);
        chans[k].dwIdent = IDENT_TIME;
        chans[k].byFlags = CHANFLAG_TIME_STAMP;
        k++;
    }
    if ((uint32_t)k * sizeof(TMEMCHAN) > uMaxLengthOut)
        return FAIL(R_E_INVALIDARG);
    memcpy(tMemChannels, chans, k * sizeof(TMEMCHAN));
    return DONE();
}

/* rows from offset on, each the channel values and the time channel (seconds since 1980) */
static int32_t copy_rows(uint32_t id, FILEPOSINFO pos, uint32_t offset, uint32_t count, float *out, uint32_t max_floats)
{
    OPEN_BOX(id);
    int i = protocol_index(s, n.protocol, pos);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    TMEMCHAN chans[64];
    int k = parse_channels(istate_get(s, n.protocol, i, "channels"), chans, 64);
    const char *values = istate_get(s, n.protocol, i, "values");
    int rows = row_count(values);
    int64_t start = protocol_start(s, n.protocol, i), base1980 = parse_time("1980-01-01 00:00:00");
    long cycle = istate_get_int(s, n.protocol, i, "cycle", 1000);
    float dilution = (float)istate_get_double(s, n.protocol, i, "dilution", 1);
    uint32_t o = 0;
    for (uint32_t r = offset; r < offset + count && (int)r < rows; r++) {
        float v[64] = { 0 };
        row_values(values, (int)r, v, 64);
        if (o + (uint32_t)k + 2 > max_floats)
            break;
        out[o] = dilution;
        memcpy(out + o + 1, v, k * sizeof(float));
        int32_t stamp = (int32_t)(start - base1980 + (int64_t)r * cycle / 1000);
        memcpy(out + o + 1 + k, &stamp, sizeof stamp);
        o += (uint32_t)k + 2;
    }
    return DONE();
}

int32_t OBBERA350SPI_GetProtocolMeasValsSpecial(uint32_t uDeviceID, TMEASVALSREAD tMeasValsRead, void *pfValues, uint32_t uMaxLengthOut)
{
    return copy_rows(uDeviceID, tMeasValsRead.tFilePosInfo, tMeasValsRead.dwOffset, tMeasValsRead.dwNumMeasurements, (float *)pfValues, uMaxLengthOut);
}

int32_t OBBERA350SPI_GetProtocolMeasVals(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, void *fData, uint32_t uMaxLengthOut)
{
    return copy_rows(uDeviceID, tFilePosInfo, 0, 0xFFFFFFFFu, (float *)fData, uMaxLengthOut / sizeof(float));
}

/* extras: the instrument ident number stored with the protocol (identnumber=;
   E_MEMEXTRAID.DEVICE_IDENTIFY_NUMBER, 41) */
int32_t OBBERA350SPI_GetProtocolExtraIDList(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo, uint32_t *dwNumOfIDs, void *dwIDArray, uint32_t uMaxLengthOut)
{
    OPEN_BOX(uDeviceID);
    int i = protocol_index(s, n.protocol, tFilePosInfo);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    *dwNumOfIDs = 0;
    if (istate_get(s, n.protocol, i, "identnumber") && uMaxLengthOut >= 4 && dwIDArray)
        ((uint32_t *)dwIDArray)[(*dwNumOfIDs)++] = 41;
    return DONE();
}

int32_t OBBERA350SPI_GetProtocolExtras(uint32_t uDeviceID, FILEPOSINFOEXTRA tFilePosInfoExtra, void *tMeasExtras, uint32_t uMaxLengthOut)
{
    OPEN_BOX(uDeviceID);
    int i = protocol_index(s, n.protocol, tFilePosInfoExtra.stFilePosInfo);
    if (i < 0 || tFilePosInfoExtra.dwExtraID != 41 || !istate_get(s, n.protocol, i, "identnumber") || uMaxLengthOut < sizeof(TMEASEXTRAS) + sizeof(TDEVICE_IDENTIFY_NUMBER))
        return FAIL(R_DATA_MISSING);
    TMEASEXTRAS *header = (TMEASEXTRAS *)tMeasExtras;
    TDEVICE_IDENTIFY_NUMBER *nr = (TDEVICE_IDENTIFY_NUMBER *)(header + 1);
    memset(header, 0, sizeof *header + sizeof *nr);
    header->dwMemId = 41;
    header->wItemSize = (uint16_t)sizeof *nr;
    to_utf16(nr->szDeviceIdentNumber, 21, istate_get(s, n.protocol, i, "identnumber"));
    return DONE();
}

int32_t OBBERA350SPI_SetRemoveProtocol(uint32_t uDeviceID, FILEPOSINFO tFilePosInfo)
{
    OPEN_BOX(uDeviceID);
    int i = protocol_index(s, n.protocol, tFilePosInfo);
    if (i < 0)
        return FAIL(R_DATA_MISSING);
    istate_remove(s, n.protocol, i);
    return save_free(s);
}

/* USB mass storage mode: the instrument shows its memory as a drive (msd=1) */
int32_t OBBERA350SPI_SetUSB_MSD(uint32_t uDeviceID, uint8_t bActivateMSD, uint8_t bPermanent)
{
    OPEN(uDeviceID);
    box_set(s, c, "msd", bActivateMSD ? "1" : "0");
    return save_free(s);
}
