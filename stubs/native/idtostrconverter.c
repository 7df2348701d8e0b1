/* Stand-in for the id-to-text converters of the 2010-family instruments (IDTOSTRCONVERTER,
   IDTOSTRCONVERTER_t324, IDTOSTRCONVERTER_t330): each turns unit, view ident, fuel, sensor,
   measuring type, country, language, choice and error-log ids into English texts from its own
   table. Built three times (TABLE = 1 for the 350, 2 for the 324, 4 for the 330 family); an entry
   names the converters that know it. An id a table lacks answers with needed size 1 and an error
   code, so the driver shows its placeholder ("Unit_7"). */
#include <stdio.h>
#include <stdint.h>
#include <string.h>
#include "obbera350_types.h"

#ifndef TABLE
#define TABLE 1
#endif
#define ALL 7
#define R_NOT_FOUND ((int32_t)0x80004005)

typedef struct { int kind; uint32_t id; int tables; const char *text; } entry_t;
enum { UNIT, VIEW, FUEL, SENS, MEASTYPE, COUNTRY, LANGUAGE, ASSOC };

static const entry_t g_entries[] = {
    /* units (Einheit codes) */
    { UNIT, 1, ALL, "\xc2\xb0""C" }, { UNIT, 2, ALL, "\xc2\xb0""F" }, { UNIT, 3, ALL, "%rH" }, { UNIT, 4, ALL, "%rH" },
    { UNIT, 14, ALL, "s" }, { UNIT, 22, 5, "" }, { UNIT, 23, ALL, "mbar" }, { UNIT, 24, ALL, "hPa" }, { UNIT, 25, ALL, "psi" },
    { UNIT, 64, ALL, "m" }, { UNIT, 70, ALL, "h" }, { UNIT, 73, ALL, "l/min" }, { UNIT, 80, ALL, "cm" }, { UNIT, 87, ALL, "m\xc2\xb2" },
    { UNIT, 130, 5, "ppm" }, { UNIT, 131, 5, "ppm" }, { UNIT, 132, 5, "mg" }, { UNIT, 137, ALL, "Pa" }, { UNIT, 139, 5, "mg/m\xc2\xb3" },
    { UNIT, 140, 5, "%" }, { UNIT, 141, 2, "l/h" }, { UNIT, 1000, ALL, "" },   /* 1000: Einheit.BLANK_LINE */
    /* view idents (Ident350_2010) */
    { VIEW, 2305, 5, "O2" }, { VIEW, 2306, 5, "CO" }, { VIEW, 2307, ALL, "Ambient CO" }, { VIEW, 2308, 5, "CO undiluted" },
    { VIEW, 2310, 5, "NO" }, { VIEW, 2311, 5, "NO2" }, { VIEW, 2313, 5, "CO2" }, { VIEW, 769, 5, "Draught" },
    { VIEW, 770, ALL, "Differential pressure" }, { VIEW, 1281, 5, "Pump flow" }, { VIEW, 4738, 5, "Lambda" },
    { VIEW, 0x7F53, 5, "Air temperature" }, { VIEW, 0x7F55, 5, "Flue gas temperature" }, { VIEW, 0x7F8B, 2, "Pressure" },
    { VIEW, 0x7F58, 2, "Leakage rate" },
    /* fuels */
    { FUEL, 1, ALL, "Natural gas" }, { FUEL, 2, 5, "Light oil" }, { FUEL, 3, 5, "LPG" }, { FUEL, 4, 5, "Wood pellets" }, { FUEL, 104, 2, "Test gas" },
    /* sensors (cell types) */
    { SENS, 1, ALL, "O2 sensor" }, { SENS, 11, ALL, "CO sensor (H2 compensated)" }, { SENS, 21, ALL, "CO low sensor" },
    { SENS, 26, ALL, "Ambient CO sensor" }, { SENS, 3, ALL, "NO sensor" }, { SENS, 4, ALL, "NO2 sensor" }, { SENS, 6, ALL, "CO2 IR sensor" },
    /* measuring types (E_MEAS_TYPE) */
    { MEASTYPE, 0, ALL, "Idle" }, { MEASTYPE, 1, 5, "Flue gas" }, { MEASTYPE, 2, ALL, "Differential pressure" }, { MEASTYPE, 3, 5, "Draught" },
    { MEASTYPE, 7, 2, "Leakage test" }, { MEASTYPE, 256 - 98, 2, "Leakage rate" }, { MEASTYPE, 256 - 81, 2, "Tightness test" },
    /* countries and languages */
    { COUNTRY, 1, ALL, "USA" }, { COUNTRY, 33, ALL, "France" }, { COUNTRY, 39, ALL, "Italy" }, { COUNTRY, 44, ALL, "United Kingdom" },
    { COUNTRY, 49, ALL, "Germany" },
    { LANGUAGE, 0, ALL, "English" }, { LANGUAGE, 1, ALL, "German" }, { LANGUAGE, 2, ALL, "French" }, { LANGUAGE, 3, ALL, "Italian" },
    /* choices the instrument offers (associate ids) */
    { ASSOC, 0, ALL, "No" }, { ASSOC, 1, ALL, "Yes" }, { ASSOC, 2, ALL, "Air" }, { ASSOC, 3, ALL, "Gas" },
};

static void put(uint16_t *dst, uint32_t size, const char *text)
{
    uint32_t n = 0;
    const unsigned char *p = (const unsigned char *)text;
    while (*p && n + 1 < size) {
        uint32_t ch = *p++;
        if (ch >= 0xC0 && *p) { ch = ((ch & 0x1F) << 6) | (*p++ & 0x3F); }
        dst[n++] = (uint16_t)ch;
    }
    if (size)
        dst[n] = 0;
}

static int32_t lookup(int kind, uint32_t id, uint16_t *out, uint32_t *needed, uint32_t size)
{
    for (size_t i = 0; i < sizeof g_entries / sizeof g_entries[0]; i++) {
        if (g_entries[i].kind == kind && g_entries[i].id == id && (g_entries[i].tables & TABLE)) {
            put(out, size, g_entries[i].text);
            *needed = (uint32_t)strlen(g_entries[i].text) + 1;
            return 0;
        }
    }
    put(out, size, "");
    *needed = 1;
    return R_NOT_FOUND;
}

#define LOOKUP(name, kind) \
    int32_t name(const uint16_t *culture, uint32_t code, uint16_t *out, uint32_t *needed, uint32_t size) \
    { return lookup(kind, code, out, needed, size); }

LOOKUP(GetUnitsString, UNIT)
LOOKUP(GetViewString, VIEW)
LOOKUP(GetFuelString, FUEL)
LOOKUP(GetSensString, SENS)
LOOKUP(GetMeasTypeString, MEASTYPE)
LOOKUP(GetMeasTypeStringLng, MEASTYPE)
LOOKUP(GetCtryString, COUNTRY)
LOOKUP(GetCtryStringLng, COUNTRY)
LOOKUP(GetLangString, LANGUAGE)
LOOKUP(GetLangStringService, LANGUAGE)
LOOKUP(GetAssocString, ASSOC)
LOOKUP(GetAssocPrintString, ASSOC)

/* error log entries: the category and section as a heading, the number as the body */
static const char *category(uint8_t c)
{
    static const char *names[] = { "System", "Sensor", "Pump", "Battery", "Memory", "Communication" };
    return c < sizeof names / sizeof names[0] ? names[c] : NULL;
}

static int32_t log_text(LOGENTRY e, int body, uint16_t *out, uint32_t *needed, uint32_t size)
{
    char text[96];
    if (!category(e.byCategory)) {
        put(out, size, "");
        *needed = 1;
        return R_NOT_FOUND;
    }
    if (body)
        snprintf(text, sizeof text, "%s fault %u (section %u)", category(e.byCategory), e.byNumber, e.bySection);
    else
        snprintf(text, sizeof text, "%s", category(e.byCategory));
    put(out, size, text);
    *needed = (uint32_t)strlen(text) + 1;
    return 0;
}

int32_t GetLogEntrySetBody(const uint16_t *culture, LOGENTRYSET set, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(set.logEntry, 1, out, needed, size); }
int32_t GetLogEntrySetHeader1(const uint16_t *culture, LOGENTRYSET set, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(set.logEntry, 0, out, needed, size); }
int32_t GetLogEntrySetHeader2(const uint16_t *culture, LOGENTRYSET set, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(set.logEntry, 0, out, needed, size); }
int32_t GetErrorBody(const uint16_t *culture, LOGENTRY e, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(e, 1, out, needed, size); }
int32_t GetErrorHeader1(const uint16_t *culture, LOGENTRY e, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(e, 0, out, needed, size); }
int32_t GetErrorHeader2(const uint16_t *culture, LOGENTRY e, uint16_t *out, uint32_t *needed, uint32_t size) { return log_text(e, 0, out, needed, size); }
int32_t GetMeasErrorHeader1(const uint16_t *culture, uint32_t code, uint16_t *out, uint32_t *needed, uint32_t size) { LOGENTRY e = { 1, 0, (uint8_t)code }; return log_text(e, 0, out, needed, size); }
int32_t GetServErrorHeader1(const uint16_t *culture, uint32_t code, uint16_t *out, uint32_t *needed, uint32_t size) { LOGENTRY e = { 0, 0, (uint8_t)code }; return log_text(e, 0, out, needed, size); }
