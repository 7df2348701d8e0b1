/* The simulated 330, 335 and 340 (see obbera_sim.h): answers the commands of the 014 driver
   from the instrument's state file. The state file's sections (README "Simulated
   instruments"): [device] identity, clock, settings; [print] print texts; [folder] (335/340)
   folders; [location] measuring locations; [protocol] stored protocols with channels
   (chN=ident,unit,decimals,name,unit text) and records (rN=value;value;...); [fuel] fuels;
   [sensor] sensors with their calibration history; [live] live values (vN=ident,value,unit,
   decimals). Items carry an id= that the instrument gives them; an item's id on the wire is
   the id (4 bytes), its kind (2 bytes) and, on the 335/340, two zero bytes. */
#include "sim_internal.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* opcodes (014 Obbera330.cs: OP_* constants and OPCode330.cs) */
enum
{
    OP_SELECT_MEASPROG = 0x02, OP_SET_BACKLIGHT = 0x10, OP_SET_TOX_CUTOFF = 0x17, OP_SET_SLAVE_MODE = 0x20,
    OP_INIT_FLUEGAS_VALS = 0x30, OP_SET_TIMEDATE = 0x33, GET_TIMEDATE = 0x34, OP_SET_DATETIME_LOCK = 0x3B,
    GET_DATETIME_LOCK = 0x3C, GET_VERSION = 0x40, GET_SERIALNUMBER = 0x41, OP_GET_IDENT = 0x42,
    GET_DEVICETYPE = 0x43, OP_GET_SHOWON = 0x49, GET_O2REF = 0x51, SET_O2REF = 0x52, GET_NO2_ADD = 0x53,
    SET_NO2_ADD = 0x54, GET_TOX_SENSOR_LIST = 0x55, GET_RECAL_DATA = 0x56, INIT_CALDATA = 0x57,
    GET_ACTCELLSHEADER = 0x58, GET_ACT_FUEL_NR = 0x59, GET_ALL_ACT_USER_VAL = 0x5A, GET_ALL_FLUEGAS_VAL = 0x5B,
    GET_NUM_FLUEGAS_VAL = 0x5C, GET_COUNTRY_VALS = 0x5D, GET_MEASCONFIG = 0x62, GET_LASTSERVICEDATE = 0x61,
    GET_MEASSTATE = 0x63, GET_MEAS_ZEROFLAG = 0x64, GET_OPERATING_HOURS = 0x65, GET_OPTION = 0x66,
    OP_GET_COUNTRY_VERSION = 0x8C, OP_GET_SLAVE_MODE = 0x90, OP_MEMORY = 0xA5, OP_GET_FLUEGAS_VALS = 0xA7,
    OP_GET_FUEL_DESC = 0xB0, OP_GET_STRING = 0xB1, OP_GET_FUELUSER = 0xB9, OP_GET_ACTCELLSHEADER_DATA = 0xBB, OP_GET_FACTOR = 0xBE,
    OP_CELL_BLOCK_ACCESS = 0xD1, OP_GET_PARTICLE_DEVICE_STATE = 0xD7, GET_USERVIEW = 0xE0,
    GET_PRN_HEADLINES = 0xE2, GET_PRN_FOOTLINE = 0xE3, OP_SET_PRN_HEADLINES = 0xF2, OP_SET_PRN_FOOTLINE = 0xF3,
    GET_ERROR = 0x5E, GET_FUELCOEFFTEXT = 0x5F, GET_FUELID_LIST = 0x60, GET_QAVERSION = 0x67, OP_GET_CODE = 0x7E,
    OP_GET_VIEW_UNITS = 0xA4, OP_GET_THRESHOLDS = 0xAD, OP_MEASPROGS = 0xBC, OP_SET_USERVIEW = 0xF0,
    OP_SET_FUELNAME = 0xFA, OP_SET_COEFF = 0xFB
};

enum { KIND_FOLDER = 1, KIND_LOCATION = 2, KIND_PROTOCOL = 3 };

#define DESC_SIZE 236
#define HEAD_CHARS 75   /* three header lines of 24 characters, two line breaks, the end */
#define FOOT_CHARS 25
#define FOLDER_LOCATIONS 10
#define STRING_VIEW 1000
#define STRING_FUEL 2000
#define STRING_UNIT 84
#define STRING_COEFF 3000

static const char *kind_section[] = { "", "folder", "location", "protocol" };

static int is335(const char *model)
{
    return strcmp(model, "330") != 0;
}

/* ---- items and their ids ---- */

static void assign_ids(istate *s)
{
    long next = 1;
    int kind, i;
    for (kind = KIND_FOLDER; kind <= KIND_PROTOCOL; kind++)
        for (i = 0; i < istate_count(s, kind_section[kind]); i++)
            if (istate_get_int(s, kind_section[kind], i, "id", 0) >= next)
                next = istate_get_int(s, kind_section[kind], i, "id", 0) + 1;
    for (kind = KIND_FOLDER; kind <= KIND_PROTOCOL; kind++)
        for (i = 0; i < istate_count(s, kind_section[kind]); i++)
            if (istate_get_int(s, kind_section[kind], i, "id", 0) <= 0)
                istate_set_int(s, kind_section[kind], i, "id", next++);
}

static void put_id(sbuf *b, istate *s, int kind, int index, int id_size)
{
    sb_u32(b, istate_get_int(s, kind_section[kind], index, "id", 0));
    sb_u16(b, kind);
    sb_zero(b, id_size - 6);
}

static int find_item(istate *s, int kind, const unsigned char *id)
{
    int i;
    for (i = 0; i < istate_count(s, kind_section[kind]); i++)
        if (istate_get_int(s, kind_section[kind], i, "id", 0) == (long)rd32(id))
            return i;
    return -1;
}

#define get sim_text

static int same_text(const char *a, const char *b)
{
    return strcasecmp(a ? a : "", b ? b : "") == 0;
}

/* Does location index belong to the folder (335/340: its number; 330: all locations)? */
static int in_folder(istate *s, int location, int folder)
{
    return folder < 0 || same_text(get(s, "location", location, "folder"), get(s, "folder", folder, "number"));
}

static int protocol_of(istate *s, int protocol, int location)
{
    return same_text(get(s, "protocol", protocol, "location"), get(s, "location", location, "name"))
        && same_text(get(s, "protocol", protocol, "folder"), get(s, "location", location, "folder"));
}

/* ---- descriptions ---- */

static void put_description(sbuf *b, const char *location, const char *customer, const char *road, const char *zip, const char *city)
{
    int start = b->length, i;
    sb_zero(b, 16);
    sb_utf16(b, location, 21);
    sb_zero(b, 22);
    for (i = 0; location && location[i] && i < 20; i++)
        b->data[start + 58 + i] = location[i];
    sb_utf16(b, customer, 21);
    sb_utf16(b, road, 21);
    sb_utf16(b, zip, 11);
    sb_zero(b, 2);
    sb_utf16(b, city, 21);
    sb_zero(b, DESC_SIZE - (b->length - start));
}

static void set_text(istate *s, const char *section, int index, const char *key, const unsigned char *field, int chars)
{
    char text[256];
    get_utf16(field, chars, text, sizeof text);
    istate_set(s, section, index, key, text);
}

static void read_description(istate *s, int location, const unsigned char *desc, int length)
{
    if (length >= 56)
        set_text(s, "location", location, "name", desc + 16, 20);
    if (length >= 120)
        set_text(s, "location", location, "customer", desc + 80, 20);
    if (length >= 162)
        set_text(s, "location", location, "road", desc + 122, 20);
    if (length >= 184)
        set_text(s, "location", location, "zip", desc + 164, 10);
    if (length >= 228)
        set_text(s, "location", location, "city", desc + 188, 20);
}

/* ---- dates ---- */

static uint32_t packed_2000(time_t t)
{
    struct tm tm;
    localtime_r(&t, &tm);
    return (uint32_t)tm.tm_sec | (tm.tm_min << 6) | (tm.tm_hour << 12) | ((uint32_t)tm.tm_yday << 17) | ((uint32_t)(tm.tm_year - 100) << 26);
}

static uint64_t ticks_1601(time_t t)
{
    return ((uint64_t)t + 11644473600ULL) * 10000000ULL;
}

/* ---- protocols ---- */

static int channel_count(istate *s, int protocol)
{
    return sim_count(s, "protocol", protocol, "ch");
}

static int record_count(istate *s, int protocol)
{
    return sim_count(s, "protocol", protocol, "r");
}

/* Field number field (0-based) of the comma-separated channel line. */
static void channel_field(istate *s, int protocol, int channel, int field, char *text, int size)
{
    char key[16];
    const char *line, *at;
    int i;
    snprintf(key, sizeof key, "ch%d", channel + 1);
    line = get(s, "protocol", protocol, key);
    for (at = line, i = 0; i < field && at; i++)
        if ((at = strchr(at, ',')))
            at++;
    if (!at)
        at = "";
    snprintf(text, size, "%.*s", (int)strcspn(at, ","), at);
}

static long channel_number(istate *s, int protocol, int channel, int field)
{
    char text[64];
    channel_field(s, protocol, channel, field, text, sizeof text);
    return strtol(text, NULL, 0);
}

static void put_log_header(sbuf *b, istate *s, int protocol, const char *model)
{
    int start = b->length, count = record_count(s, protocol);
    long interval = istate_get_int(s, "protocol", protocol, "interval", 1000);
    time_t begin = parse_time(get(s, "protocol", protocol, "start"));
    time_t end = istate_get(s, "protocol", protocol, "end") ? parse_time(get(s, "protocol", protocol, "end"))
        : begin + (count > 0 ? (count - 1) * interval / 1000 : 0);
    unsigned char *p;
    sb_zero(b, 64);
    p = b->data + start;
    p[16] = count & 0xff;
    p[17] = (count >> 8) & 0xff;
    if (is335(model))
    {
        uint64_t t1 = ticks_1601(begin), t2 = ticks_1601(end);
        int i;
        for (i = 0; i < 8; i++)
        {
            p[28 + i] = (t1 >> (8 * i)) & 0xff;
            p[36 + i] = (t2 >> (8 * i)) & 0xff;
        }
        memcpy(p + 56, &interval, 4);
    }
    else
    {
        uint32_t d1 = packed_2000(begin), d2 = packed_2000(end);
        memcpy(p + 32, &d1, 4);
        memcpy(p + 36, &d2, 4);
        memcpy(p + 40, &interval, 4);
    }
}

static void put_channel_headers(sbuf *b, istate *s, int protocol, const char *model)
{
    int i, channels = channel_count(s, protocol);
    for (i = 0; i < channels; i++)
    {
        char mean[32];
        if (is335(model))
            sb_zero(b, 4);
        sb_u32(b, channel_number(s, protocol, i, 0));
        sb_u16(b, channel_number(s, protocol, i, 1));
        sb_u8(b, channel_number(s, protocol, i, 2) & 0xff);
        sb_u8(b, 0);
        if (is335(model))
            sb_zero(b, 52);
        else
        {
            channel_field(s, protocol, i, 5, mean, sizeof mean);
            if (*mean)
                sb_f32(b, strtof(mean, NULL));
            else
                sb_u32(b, 0xffffffff);
        }
    }
}

static void put_values(sbuf *b, istate *s, int protocol, int first, int count, const char *model)
{
    int r;
    for (r = first; r < first + count; r++)
        sim_put_record(b, s, protocol, r + 1, channel_count(s, protocol), is335(model));
}

static void put_extras(sbuf *b, istate *s, int protocol, const char *model)
{
    int start = b->length, type = istate_get_int(s, "protocol", protocol, "type", 0);
    const char *operator_name = istate_get(s, "protocol", protocol, "operator");
    sb_u16(b, 0);
    /* record 0: type and fuel */
    sb_u32(b, 0); sb_u16(b, 24); sb_u16(b, 0);
    sb_u8(b, type); sb_zero(b, 3);
    sb_u8(b, istate_get_int(s, "protocol", protocol, "fuel", 0)); sb_zero(b, 3);
    sb_u32(b, 0xffffffff); sb_u16(b, 0); sb_u16(b, 0);
    if (operator_name)
    {
        sb_u32(b, 2); sb_u16(b, 40); sb_zero(b, 8);
        sb_utf16(b, operator_name, 13);
    }
    if (!is335(model))
    {
        /* record 18: the programme, with the interval in the log header */
        sb_u32(b, 18); sb_u16(b, 20); sb_u16(b, 0);
        sb_u8(b, type); sb_zero(b, 3);
        sb_f32(b, 0); sb_f32(b, 0);
    }
    b->data[start] = (b->length - start) & 0xff;
    b->data[start + 1] = (b->length - start) >> 8;
}

/* ---- strings: fuels, units and idents of the stored channels ---- */

/* the instrument's labels of the coefficients (GET_FUELCOEFFTEXT) */
static const char *coeff_texts[] = { "CO2max", "O2 reference", "Hu", "VAG", "H2O", "VLmin", "", "QA1", "QA2", "QA3", "QA4", "QA5", "QA6", "QA7", "QA8", "QA9", "QA10" };

static int find_fuel(istate *s, int id)
{
    int i;
    for (i = 0; i < istate_count(s, "fuel"); i++)
        if (istate_get_int(s, "fuel", i, "id", -1) == id)
            return i;
    return -1;
}

/* The k-th distinct channel ident of the stored protocols (k < 0: how many there are), with
   its protocol and channel. */
static int view_entry(istate *s, int k, int *protocol, int *channel)
{
    int p, c, q, d, n = 0;
    for (p = 0; p < istate_count(s, "protocol"); p++)
        for (c = 0; c < channel_count(s, p); c++)
        {
            int seen = 0;
            long ident = channel_number(s, p, c, 0);
            for (q = 0; q <= p && !seen; q++)
                for (d = 0; d < (q < p ? channel_count(s, q) : c) && !seen; d++)
                    seen = channel_number(s, q, d, 0) == ident;
            if (seen)
                continue;
            if (n++ == k)
            {
                *protocol = p;
                *channel = c;
                return 1;
            }
        }
    return k < 0 ? n : 0;
}

static int put_string(sbuf *b, istate *s, int number)
{
    char text[128] = "";
    int p, c, fuel;
    if (number >= STRING_COEFF)
    {
        if (number - STRING_COEFF >= 17)
            return 1;
        snprintf(text, sizeof text, "%s", coeff_texts[number - STRING_COEFF]);
    }
    else if (number >= STRING_FUEL)
    {
        if ((fuel = find_fuel(s, number - STRING_FUEL)) < 0)
            return 1;
        snprintf(text, sizeof text, "%s", get(s, "fuel", fuel, "name"));
    }
    else if (number >= STRING_VIEW)
    {
        if (!view_entry(s, number - STRING_VIEW, &p, &c))
            return 1;
        channel_field(s, p, c, 3, text, sizeof text);
    }
    else
    {
        int found = 0;
        for (p = 0; p < istate_count(s, "protocol") && !found; p++)
            for (c = 0; c < channel_count(s, p) && !found; c++)
                if ((found = channel_number(s, p, c, 1) == number - STRING_UNIT))
                    channel_field(s, p, c, 4, text, sizeof text);
        if (!found)
            return 1;
    }
    sb_utf16(b, text, strlen(text) + 1);
    return 0;
}

/* A fuel's record: CO2max, O2 reference, QA1..QA10, Hu, VAG, H2O, VLmin (floats), flags
   (1 soot, 2 user fuel, 4 fuel type, 0x10 particle fuel). */
static const char *fuel_keys[] = { "co2max", "o2ref", "qa1", "qa2", "qa3", "qa4", "qa5", "qa6", "qa7", "qa8", "qa9", "qa10", "hu", "vag", "h2o", "vlmin" };
static const char *fuel_flags[] = { "soot", "user", "type", "", "particle" };

static void put_fuel(sbuf *b, istate *s, int id)
{
    int fuel = find_fuel(s, id), i, flags = 0;
    for (i = 0; i < 16; i++)
        sb_f32(b, istate_get_double(s, "fuel", fuel, fuel_keys[i], 0));
    for (i = 0; i < 5; i++)
        if (*fuel_flags[i] && istate_get_int(s, "fuel", fuel, fuel_flags[i], 0))
            flags |= 1 << i;
    sb_u8(b, flags);
    sb_zero(b, 3);
}

static void read_fuel(istate *s, int fuel, const unsigned char *record, int length)
{
    char text[32];
    int i;
    for (i = 0; i < 16 && 4 * i + 4 <= length; i++)
    {
        snprintf(text, sizeof text, "%g", rdf(record + 4 * i));
        istate_set(s, "fuel", fuel, fuel_keys[i], text);
    }
    for (i = 0; i < 5 && length > 64; i++)
        if (*fuel_flags[i])
            istate_set_int(s, "fuel", fuel, fuel_flags[i], (record[64] >> i) & 1);
}

static int fuel_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    int i, fuel = length > 1 ? find_fuel(s, cmd[1]) : -1;
    char name[64];
    switch (cmd[0])
    {
    case GET_FUELCOEFFTEXT:
        for (i = 0; i < 17; i++)
            sb_u16(out, STRING_COEFF + i);
        return 0;
    case GET_FUELID_LIST:
        sb_u8(out, istate_count(s, "fuel"));
        sb_u8(out, 0);
        for (i = 0; i < istate_count(s, "fuel"); i++)
            sb_u16(out, istate_get_int(s, "fuel", i, "id", 0));
        return 0;
    case OP_SET_FUELNAME:
        if (fuel < 0 || length < 33)
            return 1;
        get_utf16(cmd + 3, 15, name, sizeof name);
        istate_set(s, "fuel", fuel, "name", name);
        *changed = 1;
        return 0;
    case OP_SET_COEFF:
        if (fuel < 0 || length < 9 + 64)
            return 1;
        read_fuel(s, fuel, cmd + 9, length - 9);
        *changed = 1;
        return 0;
    }
    return -1;
}

/* ---- 335/340: a location's extra data (fuel, cross-section and flow values) ---- */

static const unsigned flow_ids[] = { 0xFF0A, 0xFF12, 0xFF13, 0xFF14, 0xFF15, 0xFF16 };
static const unsigned flow_units[] = { 0x18, 0, 0, 0x01, 0x04, 0x01 };
static const unsigned dim_ids[] = { 0xFF17, 0xFF18, 0xFF19, 0xFF1A, 0xFF1B };

static void put_flow_item(sbuf *b, istate *s, int location, unsigned id, unsigned unit)
{
    char key[16];
    const char *value;
    float f = 0;
    int exponent = 0;
    snprintf(key, sizeof key, "flow.%04X", id);
    value = istate_get(s, "location", location, key);
    if (value && *value)
        sscanf(value, "%f,%u,%d", &f, &unit, &exponent);
    sb_u32(b, id);
    sb_f32(b, f);
    sb_u16(b, unit);
    sb_u8(b, exponent & 0xff);
    sb_u8(b, 0);
}

static void put_location_extras(sbuf *b, istate *s, int location)
{
    int start = b->length, i, dims = 0;
    sb_u16(b, 0);
    if (istate_get(s, "location", location, "fuel"))
    {
        sb_u16(b, 8); sb_u16(b, 0); sb_u16(b, 8);
        sb_u16(b, istate_get_int(s, "location", location, "fuel", 0));
    }
    sb_u16(b, 128); sb_u16(b, 0); sb_u16(b, 12 + 12 * 8); sb_u16(b, 0);
    sb_u32(b, istate_get_int(s, "location", location, "cross", 0xFF17));
    for (i = 0; i < 5 && dims < 2; i++)
    {
        char key[16];
        snprintf(key, sizeof key, "flow.%04X", dim_ids[i]);
        if (istate_get(s, "location", location, key) && *istate_get(s, "location", location, key))
        {
            put_flow_item(b, s, location, dim_ids[i], 0x40);
            dims++;
        }
    }
    sb_zero(b, 12 * (2 - dims));
    for (i = 0; i < 6; i++)
        put_flow_item(b, s, location, flow_ids[i], flow_units[i]);
    b->data[start] = (b->length - start) & 0xff;
    b->data[start + 1] = (b->length - start) >> 8;
}

static void read_location_extras(istate *s, int location, const unsigned char *data, int length)
{
    int index = 2, total = length >= 2 ? rd16(data) : 0, i;
    if (total > length)
        total = length;
    while (index + 6 <= total)
    {
        int ident = rd16(data + index), size = rd16(data + index + 4);
        if (size <= 0)
            break;
        if (ident == 8)
            istate_set_int(s, "location", location, "fuel", rd16(data + index + 6));
        if (ident == 128 && index + size <= total)
        {
            char key[16], value[64];
            istate_set_int(s, "location", location, "cross", rd32(data + index + 8));
            for (i = 0; i < 5; i++)
            {
                snprintf(key, sizeof key, "flow.%04X", dim_ids[i]);
                istate_set(s, "location", location, key, "");
            }
            for (i = 12; i + 12 <= size; i += 12)
            {
                const unsigned char *item = data + index + i;
                if (rd32(item) == 0)
                    continue;
                snprintf(key, sizeof key, "flow.%04X", rd32(item));
                snprintf(value, sizeof value, "%g,%u,%d", rdf(item + 4), rd16(item + 8), (signed char)item[10]);
                istate_set(s, "location", location, key, value);
            }
        }
        index += size;
    }
}

/* ---- 335/340: folders ---- */

static void put_folder_address(sbuf *b, istate *s, int folder)
{
    sb_u16(b, 2 + 160);
    sb_u16(b, 6); sb_u16(b, 0); sb_u16(b, 160); sb_u16(b, 0);
    sb_utf16(b, get(s, "folder", folder, "customer"), 21);
    sb_utf16(b, get(s, "folder", folder, "road"), 21);
    sb_utf16(b, get(s, "folder", folder, "zip"), 11);
    sb_zero(b, 2);
    sb_utf16(b, get(s, "folder", folder, "city"), 21);
    sb_zero(b, 2);
}

static void read_folder_address(istate *s, int folder, const unsigned char *data, int length)
{
    int index = 2;
    while (index + 158 <= length)
    {
        int ident = rd16(data + index), size = rd16(data + index + 4);
        if (ident == 6)
        {
            set_text(s, "folder", folder, "customer", data + index + 8, 20);
            set_text(s, "folder", folder, "road", data + index + 50, 20);
            set_text(s, "folder", folder, "zip", data + index + 92, 10);
            set_text(s, "folder", folder, "city", data + index + 116, 20);
        }
        if (size <= 0)
            break;
        index += size;
    }
}

/* ---- the memory commands (A5) ---- */

static void remove_location(istate *s, int location)
{
    int p;
    for (p = istate_count(s, "protocol") - 1; p >= 0; p--)
        if (protocol_of(s, p, location))
            istate_remove(s, "protocol", p);
    istate_remove(s, "location", location);
}

static int memory_command(istate *s, const char *model, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    int id_size = is335(model) ? 8 : 6;
    const unsigned char *id = cmd + 3;
    int has_id = length >= 3 + id_size;
    int i, n, item;
    if (length < 2)
        return 1;
    switch (cmd[1])
    {
    case 0x03:      /* the locations (of a folder) */
    {
        int folder = -1;
        if (is335(model) && (!has_id || (folder = find_item(s, KIND_FOLDER, id)) < 0))
            return 1;
        for (i = n = 0; i < istate_count(s, "location"); i++)
            n += in_folder(s, i, folder);
        sb_u16(out, n);
        for (i = 0; i < istate_count(s, "location"); i++)
            if (in_folder(s, i, folder))
                put_id(out, s, KIND_LOCATION, i, id_size);
        return 0;
    }
    case 0x04:      /* a location's description */
        if (!has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        put_description(out, get(s, "location", item, "name"), get(s, "location", item, "customer"),
                        get(s, "location", item, "road"), get(s, "location", item, "zip"), get(s, "location", item, "city"));
        return 0;
    case 0x05:      /* a new location (in a folder) */
    {
        int folder = -1, at = 3 + id_size + (is335(model) ? 2 : 0);
        if (is335(model) && (!has_id || (folder = find_item(s, KIND_FOLDER, id)) < 0))
            return 1;
        if (length < at + 56)
            return 1;
        item = istate_add(s, "location");
        if (folder >= 0)
            istate_set(s, "location", item, "folder", get(s, "folder", folder, "number"));
        read_description(s, item, cmd + at, length - at);
        assign_ids(s);
        *changed = 1;
        if (is335(model))
            put_id(out, s, KIND_LOCATION, item, id_size);
        else
        {
            sb_zero(out, 4);
            put_id(out, s, KIND_LOCATION, item, id_size);
            sb_zero(out, 2);
            put_description(out, get(s, "location", item, "name"), get(s, "location", item, "customer"),
                            get(s, "location", item, "road"), get(s, "location", item, "zip"), get(s, "location", item, "city"));
        }
        return 0;
    }
    case 0x02:      /* a location's description written back (with a fuel block) */
        if (!has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        read_description(s, item, cmd + 3 + id_size, length - 3 - id_size);
        if (length >= 3 + id_size + DESC_SIZE + 9 && cmd[3 + id_size + DESC_SIZE] == 0x08)
            istate_set_int(s, "location", item, "fuel", cmd[3 + id_size + DESC_SIZE + 8]);
        *changed = 1;
        return 0;
    case 0x06:      /* remove a location and its protocols */
        if (!has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        remove_location(s, item);
        *changed = 1;
        return 0;
    case 0x07:      /* the protocols of a location */
        if (!has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        for (i = n = 0; i < istate_count(s, "protocol"); i++)
            n += protocol_of(s, i, item);
        sb_u16(out, n);
        for (i = 0; i < istate_count(s, "protocol"); i++)
            if (protocol_of(s, i, item))
                put_id(out, s, KIND_PROTOCOL, i, id_size);
        return 0;
    case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
        if (!has_id || (item = find_item(s, KIND_PROTOCOL, id)) < 0)
            return 1;
        if (cmd[1] == 0x08)
            put_log_header(out, s, item, model);
        else if (cmd[1] == 0x09)
        {
            int at = 3 + id_size + (is335(model) ? 2 : 0);
            int first, count, records = record_count(s, item);
            if (length < at + 4)
                return 1;
            first = rd16(cmd + at);
            count = rd16(cmd + at + 2);
            if (first + count > records)
                return 1;
            put_values(out, s, item, first, count, model);
        }
        else if (cmd[1] == 0x0A)
            put_channel_headers(out, s, item, model);
        else if (cmd[1] == 0x0B)
            put_extras(out, s, item, model);
        else
        {
            istate_remove(s, "protocol", item);
            *changed = 1;
        }
        return 0;
    case 0x0D:      /* wipe the memory */
        while (istate_count(s, "protocol"))
            istate_remove(s, "protocol", 0);
        while (istate_count(s, "location"))
            istate_remove(s, "location", 0);
        while (istate_count(s, "folder"))
            istate_remove(s, "folder", 0);
        *changed = 1;
        return 0;
    case 0x10:      /* a location's extra data */
        if (!is335(model) || !has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        put_location_extras(out, s, item);
        return 0;
    case 0x11:
        if (!is335(model) || !has_id || (item = find_item(s, KIND_LOCATION, id)) < 0)
            return 1;
        read_location_extras(s, item, cmd + 5 + id_size, length - 5 - id_size);
        *changed = 1;
        return 0;
    case 0x20:      /* the folders */
        if (!is335(model))
            return 1;
        sb_u16(out, istate_count(s, "folder"));
        for (i = 0; i < istate_count(s, "folder"); i++)
            put_id(out, s, KIND_FOLDER, i, id_size);
        return 0;
    case 0x21: case 0x24: case 0x25:
        if (!is335(model) || !has_id || (item = find_item(s, KIND_FOLDER, id)) < 0)
            return 1;
        if (cmd[1] == 0x21)
            put_description(out, get(s, "folder", item, "number"), "", "", "", "");
        else if (cmd[1] == 0x24)
            put_folder_address(out, s, item);
        else
        {
            read_folder_address(s, item, cmd + 5 + id_size, length - 5 - id_size);
            *changed = 1;
        }
        return 0;
    case 0x22:      /* a new folder */
    {
        char number[64];
        int at = 3 + id_size + 18;
        if (!is335(model) || length < at + 42)
            return 1;
        get_utf16(cmd + at, 20, number, sizeof number);
        item = istate_add(s, "folder");
        istate_set(s, "folder", item, "number", number);
        assign_ids(s);
        *changed = 1;
        put_id(out, s, KIND_FOLDER, item, id_size);
        return 0;
    }
    }
    return 1;
}

/* ---- sensors ---- */

static void put_calibration(sbuf *b, const char *line)
{
    int year = 0, month = 0, day = 0, count = 0;
    float actual = 0, target = 0, factor = 100;
    if (line)
        sscanf(line, "%d-%d-%d,%f,%f,%f,%d", &year, &month, &day, &actual, &target, &factor, &count);
    sb_u16(b, year);
    sb_u8(b, month);
    sb_u8(b, day);
    sb_f32(b, actual);
    sb_f32(b, target);
    sb_f32(b, factor);
    sb_u16(b, count);
    sb_zero(b, 2);
}

static int calibration_count(istate *s, int sensor)
{
    char key[16];
    int n = 0;
    do
        snprintf(key, sizeof key, "cal%d", ++n);
    while (istate_get(s, "sensor", sensor, key));
    return n - 1;
}

static int sensor_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    int i, k, sensors = istate_count(s, "sensor");
    char key[16];
    switch (cmd[0])
    {
    case GET_TOX_SENSOR_LIST:
        for (i = 0; i < sensors; i++)
        {
            sb_u32(out, istate_get_int(s, "sensor", i, "cell", 0));
            sb_u32(out, istate_get_int(s, "sensor", i, "ident", 0));
            sb_f32(out, istate_get_double(s, "sensor", i, "min", 0));
            sb_f32(out, istate_get_double(s, "sensor", i, "cutoff", 0));
            sb_f32(out, istate_get_double(s, "sensor", i, "max", 0));
            sb_zero(out, 16);
        }
        return 0;
    case OP_SET_TOX_CUTOFF:
        if (length < 13)
            return 1;
        for (i = 0; i < sensors; i++)
            if (istate_get_int(s, "sensor", i, "cell", 0) == (long)rd32(cmd + 1)
                && istate_get_int(s, "sensor", i, "ident", 0) == (long)rd32(cmd + 5))
            {
                float value = rdf(cmd + 9);
                char text[32];
                /* the instrument keeps a cut-off only within the sensor's range */
                if (value < istate_get_double(s, "sensor", i, "min", 0) || value > istate_get_double(s, "sensor", i, "max", 0))
                    return 0;
                snprintf(text, sizeof text, "%g", value);
                istate_set(s, "sensor", i, "cutoff", text);
                *changed = 1;
                return 0;
            }
        return 1;
    case INIT_CALDATA:
        return 0;
    case GET_ACTCELLSHEADER:        /* 335: serial, calibrations - 1, cell type */
        for (i = 0; i < sensors; i++)
        {
            int count = calibration_count(s, i);
            sb_u32(out, istate_get_int(s, "sensor", i, "serial", 0));
            sb_zero(out, 2);
            sb_u8(out, count > 0 ? count - 1 : 0);
            sb_u8(out, istate_get_int(s, "sensor", i, "cell", 0));
        }
        return 0;
    case OP_GET_ACTCELLSHEADER_DATA:    /* 335: the 12 calibration records of a sensor */
        if (length < 2 || cmd[1] >= sensors)
            return 1;
        for (k = 0; k < 12; k++)
        {
            snprintf(key, sizeof key, "cal%d", k + 1);
            put_calibration(out, istate_get(s, "sensor", cmd[1], key));
        }
        return 0;
    case GET_RECAL_DATA:        /* 340: three cell headers */
        for (i = 0; i < 3; i++)
        {
            int start = out->length;
            if (i >= sensors)
            {
                sb_zero(out, 232);
                continue;
            }
            sb_u32(out, istate_get_int(s, "sensor", i, "serial", 0));
            sb_u16(out, calibration_count(s, i));
            sb_u16(out, 0);
            sb_u32(out, istate_get_int(s, "sensor", i, "cell", 0));
            snprintf(key, sizeof key, "%s,0,0,100,0", get(s, "sensor", i, "calibrated"));
            put_calibration(out, key);
            for (k = 0; k < 10; k++)
            {
                snprintf(key, sizeof key, "cal%d", k + 1);
                put_calibration(out, istate_get(s, "sensor", i, key));
            }
            sb_zero(out, 232 - (out->length - start));
        }
        return 0;
    case OP_CELL_BLOCK_ACCESS:      /* 340: ppm hours of a cell */
    {
        int cell = length > 2 ? cmd[2] - 1 : -1;
        double max, used;
        if (cell < 0 || cell >= sensors)
            return 1;
        max = istate_get_double(s, "sensor", cell, "ppmh_max", 0);
        used = istate_get_double(s, "sensor", cell, "ppmh_used", 0);
        sb_f32(out, max);
        sb_f32(out, max - used);
        sb_u8(out, max > 0);
        sb_zero(out, 3);
        return 0;
    }
    }
    return 1;
}

/* ---- live values: [live] vN=ident,value,unit,decimals; idents from 0xFF00 on are the user's
   values (boiler temperature, smoke numbers ...), the others the flue-gas values ---- */

static void put_live_values(sbuf *out, istate *s, int user)
{
    char key[16];
    const char *line;
    int i;
    for (i = 1; snprintf(key, sizeof key, "v%d", i), (line = istate_get(s, "live", 0, key)); i++)
    {
        long ident = 0;
        float value = 0;
        int unit = 0, decimals = 0;
        sscanf(line, "%li,%f,%d,%d", &ident, &value, &unit, &decimals);
        if ((ident >= 0xFF00) != user)
            continue;
        sb_u32(out, ident);
        sb_f32(out, value);
        sb_u16(out, unit);
        sb_u8(out, decimals & 0xff);
        sb_zero(out, 4);
    }
}

/* ---- display views, logger programmes, battery, errors ---- */

/* [userview] vN=ident,unit,ident byte (vN=- : an empty slot) */
static int view_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    char key[16], value[64];
    const char *line;
    int i, p, c;
    switch (cmd[0])
    {
    case GET_USERVIEW:
        for (i = 1; snprintf(key, sizeof key, "v%d", i), (line = istate_get(s, "userview", 0, key)); i++)
        {
            long ident = 0;
            int unit = 0, byte_ident = 0;
            if (*line == '-')
            {
                sb_u8(out, 0);
                sb_u8(out, 0xff);
                sb_zero(out, 6);
                continue;
            }
            sscanf(line, "%li,%d,%d", &ident, &unit, &byte_ident);
            sb_u32(out, ident);
            sb_u8(out, unit);
            sb_u8(out, 0);
            sb_u8(out, byte_ident);
            sb_u8(out, 0);
        }
        return 0;
    case OP_SET_USERVIEW:
        while (istate_count(s, "userview"))
            istate_remove(s, "userview", 0);
        istate_add(s, "userview");
        for (i = 0; 1 + 8 * i + 8 <= length; i++)
        {
            const unsigned char *view = cmd + 1 + 8 * i;
            snprintf(key, sizeof key, "v%d", i + 1);
            if (view[0] == 0 && view[1] == 0xff)
                snprintf(value, sizeof value, "-");
            else
                snprintf(value, sizeof value, "0x%04X,%d,%d", rd32(view), view[4], view[6]);
            istate_set(s, "userview", 0, key, value);
        }
        *changed = 1;
        return 0;
    case OP_GET_VIEW_UNITS:     /* the units the stored channels of that ident have */
        if (length < 5)
            return 1;
        sb_put(out, cmd + 1, 4);
        for (p = 0; p < istate_count(s, "protocol"); p++)
            for (c = 0; c < channel_count(s, p); c++)
                if (channel_number(s, p, c, 0) == (long)rd32(cmd + 1))
                {
                    sb_u8(out, channel_number(s, p, c, 1));
                    sb_zero(out, 3);
                }
        return 0;
    case OP_MEASPROGS:      /* 335/340 logger programmes: [program] id, name, cycle (ms), gastime, maxvalues */
    {
        int program = -1;
        if (length < 2)
            return 1;
        if (cmd[1] == 0)
        {
            sb_u8(out, istate_count(s, "program"));
            for (i = 0; i < istate_count(s, "program"); i++)
                sb_u8(out, istate_get_int(s, "program", i, "id", i + 1));
            return 0;
        }
        for (i = 0; length > 5 && i < istate_count(s, "program"); i++)
            if (istate_get_int(s, "program", i, "id", i + 1) == cmd[5])
                program = i;
        if (program < 0)
            return 1;
        if (cmd[1] == 1)
        {
            int start = out->length;
            sb_zero(out, 2);
            sb_utf16(out, sim_text(s, "program", program, "name"), 13);
            sb_zero(out, 44 - (out->length - start));
            sb_u32(out, istate_get_int(s, "program", program, "maxvalues", 0));
            sb_zero(out, 8);
            sb_u32(out, istate_get_int(s, "program", program, "cycle", 1000));
            sb_u32(out, istate_get_int(s, "program", program, "gastime", 0));
            return 0;
        }
        if (cmd[1] != 2 || length < 9 + 64)
            return 1;
        get_utf16(cmd + 9 + 2, 12, value, sizeof value);
        istate_set(s, "program", program, "name", value);
        istate_set_int(s, "program", program, "maxvalues", rd32(cmd + 9 + 44));
        istate_set_int(s, "program", program, "cycle", rd32(cmd + 9 + 56));
        istate_set_int(s, "program", program, "gastime", rd32(cmd + 9 + 60));
        *changed = 1;
        return 0;
    }
    case OP_GET_CODE:       /* battery: 6 capacity, 9 remaining (mAh), 8 cycles */
        if (length < 2)
            return 1;
        if (cmd[1] == 8)
            sb_u16(out, istate_get_int(s, "device", 0, "accu_cycles", 0));
        else if (cmd[1] == 6 || cmd[1] == 9)
            sb_f32(out, istate_get_double(s, "device", 0, cmd[1] == 6 ? "accu_capacity" : "accu_remaining", 0));
        else
            return 1;
        return 0;
    case GET_ERROR:     /* byte 7 bit 2: particle filter, byte 22 bit 0: pump flow low */
    {
        int start = out->length;
        sb_zero(out, 32);
        if (istate_get_int(s, "device", 0, "error_filter", 0))
            out->data[start + 7] |= 0x04;
        if (istate_get_int(s, "device", 0, "error_pump", 0))
            out->data[start + 22] |= 0x01;
        return 0;
    }
    case GET_QAVERSION:
    {
        int major = 1, minor = 0;
        time_t date = parse_time(istate_get(s, "device", 0, "qa_date"));
        struct tm tm;
        sscanf(sim_text(s, "device", 0, "qa_version"), "%d.%x", &major, &minor);
        localtime_r(&date, &tm);
        sb_u8(out, minor);
        sb_u8(out, major);
        sb_zero(out, 2);
        sb_u16(out, date ? tm.tm_year + 1900 : 2000);
        sb_u8(out, date ? tm.tm_mon + 1 : 1);
        sb_u8(out, date ? tm.tm_mday : 1);
        return 0;
    }
    case OP_GET_THRESHOLDS:     /* [device] thresholdN= */
        if (length < 2)
            return 1;
        snprintf(key, sizeof key, "threshold%d", cmd[1]);
        sb_f32(out, istate_get_double(s, "device", 0, key, 0));
        return 0;
    }
    return -1;
}

/* ---- all commands ---- */

static void set_float(istate *s, const char *key, const unsigned char *value, int *changed)
{
    char text[32];
    snprintf(text, sizeof text, "%g", rdf(value));
    istate_set(s, "device", 0, key, text);
    *changed = 1;
}

static int print_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    char text[512];
    if (cmd[0] == GET_PRN_HEADLINES)
    {
        snprintf(text, sizeof text, "%s\n%s\n%s", get(s, "print", 0, "head1"), get(s, "print", 0, "head2"), get(s, "print", 0, "head3"));
        sb_utf16(out, text, HEAD_CHARS);
        return 0;
    }
    if (cmd[0] == GET_PRN_FOOTLINE)
    {
        sb_utf16(out, get(s, "print", 0, "foot"), FOOT_CHARS);
        return 0;
    }
    if (istate_count(s, "print") == 0)
        istate_add(s, "print");
    *changed = 1;
    get_utf16(cmd + 1, (length - 1) / 2, text, sizeof text);
    if (cmd[0] == OP_SET_PRN_FOOTLINE)
        istate_set(s, "print", 0, "foot", text);
    else
    {
        char *second = strchr(text, '\n'), *third = second ? strchr(second + 1, '\n') : NULL;
        if (second)
            *second++ = 0;
        if (third)
            *third++ = 0;
        istate_set(s, "print", 0, "head1", text);
        istate_set(s, "print", 0, "head2", second ? second : "");
        istate_set(s, "print", 0, "head3", third ? third : "");
    }
    return 0;
}

int sim330_command(istate *s, const char *model, const unsigned char *cmd, int length, sbuf *out, int *changed)
{
    int i;
    time_t now;
    struct tm tm;
    assign_ids(s);
    switch (cmd[0])
    {
    case OP_GET_IDENT:
        sb_put(out, strcmp(model, "340") == 0 ? "T340" : "T330", 5);
        return 0;
    case OP_GET_PARTICLE_DEVICE_STATE:
        sb_u8(out, istate_get_int(s, "device", 0, "particle", 0));
        return 0;
    case OP_GET_SLAVE_MODE:
        sb_u16(out, istate_get_int(s, "device", 0, "slave", 0));
        sb_u16(out, 0);
        sb_u32(out, istate_get_int(s, "device", 0, "state", 0));
        return 0;
    case OP_SET_SLAVE_MODE:
        istate_set_int(s, "device", 0, "slave", length > 1 ? cmd[1] : 0);
        *changed = 1;
        return 0;
    case OP_GET_COUNTRY_VERSION:
        sb_u32(out, istate_get_int(s, "device", 0, "country", 1));
        return 0;
    case GET_DEVICETYPE:
        sb_u8(out, istate_get_int(s, "device", 0, "type", is335(model) ? 4 : 2));
        return 0;
    case GET_SERIALNUMBER:
        sb_u32(out, strtoul(get(s, "device", 0, "serial"), NULL, 10));
        return 0;
    case GET_VERSION:
    {
        time_t date = parse_time(istate_get(s, "device", 0, "firmware_date"));
        localtime_r(&date, &tm);
        sb_u16(out, firmware_word(s));
        sb_zero(out, 2);
        sb_u8(out, date ? tm.tm_mday : 1);
        sb_u8(out, date ? tm.tm_mon + 1 : 1);
        sb_u8(out, date ? tm.tm_year - 100 : 0);
        return 0;
    }
    case GET_TIMEDATE:
        now = sim_now(s);
        localtime_r(&now, &tm);
        sb_u8(out, tm.tm_hour); sb_u8(out, tm.tm_min); sb_u8(out, tm.tm_sec); sb_u8(out, 0);
        sb_u16(out, tm.tm_year + 1900); sb_u8(out, tm.tm_mon + 1); sb_u8(out, tm.tm_mday);
        return 0;
    case OP_SET_TIMEDATE:
        if (length < 9)
            return 1;
        memset(&tm, 0, sizeof tm);
        tm.tm_hour = cmd[1]; tm.tm_min = cmd[2]; tm.tm_sec = cmd[3];
        tm.tm_year = rd16(cmd + 5) - 1900; tm.tm_mon = cmd[7] - 1; tm.tm_mday = cmd[8];
        tm.tm_isdst = -1;
        istate_set_int(s, "device", 0, "clock_offset", (long)(mktime(&tm) - time(NULL)));
        *changed = 1;
        return 0;
    case GET_DATETIME_LOCK:
        sb_u8(out, istate_get_int(s, "device", 0, "datetime_lock", 0));
        return 0;
    case OP_SET_DATETIME_LOCK:
        istate_set_int(s, "device", 0, "datetime_lock", length > 1 ? cmd[1] : 0);
        *changed = 1;
        return 0;
    case GET_LASTSERVICEDATE:
    {
        time_t date = parse_time(istate_get(s, "device", 0, "last_service"));
        localtime_r(&date, &tm);
        sb_u16(out, date ? tm.tm_year + 1900 : 2000);
        sb_u8(out, date ? tm.tm_mon + 1 : 1);
        sb_u8(out, date ? tm.tm_mday : 1);
        return 0;
    }
    case OP_GET_SHOWON:     /* the active location */
        for (i = 0; i < istate_count(s, "location"); i++)
            if (same_text(get(s, "location", i, "name"), get(s, "device", 0, "active")))
            {
                put_id(out, s, KIND_LOCATION, i, 6);
                return 0;
            }
        sb_zero(out, 6);
        return 0;
    case OP_MEMORY:
        return memory_command(s, model, cmd, length, out, changed);
    case GET_O2REF:
        sb_f32(out, istate_get_double(s, "device", 0, "o2ref", 0));
        return 0;
    case GET_NO2_ADD:
        sb_f32(out, istate_get_double(s, "device", 0, "no2add", 0));
        return 0;
    case SET_O2REF: case SET_NO2_ADD:
        if (length < 5)
            return 1;
        set_float(s, cmd[0] == SET_O2REF ? "o2ref" : "no2add", cmd + 1, changed);
        return 0;
    case OP_INIT_FLUEGAS_VALS: case OP_SELECT_MEASPROG: case OP_SET_BACKLIGHT:
        return 0;
    case GET_OPTION:
        sb_u8(out, istate_get_int(s, "device", 0, "option", 0));
        return 0;
    case GET_MEASSTATE:
        sb_u8(out, istate_get_int(s, "device", 0, "measstate", 0));
        return 0;
    case GET_MEAS_ZEROFLAG:
        sb_u8(out, 1);
        return 0;
    case GET_OPERATING_HOURS:
        sb_f32(out, istate_get_double(s, "device", 0, "operating_hours", 0));
        return 0;
    case OP_GET_FLUEGAS_VALS:       /* the view list: ident, string number */
        for (i = 0; i < view_entry(s, -1, NULL, NULL); i++)
        {
            int p, c;
            view_entry(s, i, &p, &c);
            sb_u32(out, channel_number(s, p, c, 0));
            sb_zero(out, 4);
            sb_u16(out, STRING_VIEW + i);
            sb_zero(out, 2);
        }
        return 0;
    case OP_GET_STRING:
        return length < 3 ? 1 : put_string(out, s, rd16(cmd + 1));
    case OP_GET_FUEL_DESC:
        if (length < 2 || find_fuel(s, cmd[1]) < 0)
            return 1;
        sb_u16(out, STRING_FUEL + cmd[1]);
        return 0;
    case OP_GET_FUELUSER:
        if (length < 2 || find_fuel(s, cmd[1]) < 0)
            return 1;
        put_fuel(out, s, cmd[1]);
        return 0;
    case GET_ACT_FUEL_NR:
        sb_u8(out, istate_get_int(s, "device", 0, "fuel", 0));
        return 0;
    case GET_ALL_ACT_USER_VAL: case GET_ALL_FLUEGAS_VAL: case GET_COUNTRY_VALS:
        put_live_values(out, s, cmd[0] == GET_ALL_ACT_USER_VAL);
        return 0;
    case GET_NUM_FLUEGAS_VAL:
    {
        sbuf values = { 0 };
        put_live_values(&values, s, 0);
        sb_u8(out, values.length / 15);
        free(values.data);
        return 0;
    }
    case GET_MEASCONFIG:
        sb_u8(out, istate_get_int(s, "device", 0, "measconfig", 4));
        return 0;
    case OP_GET_FACTOR:
        sb_f32(out, 1);
        return 0;
    case GET_PRN_HEADLINES: case GET_PRN_FOOTLINE: case OP_SET_PRN_HEADLINES: case OP_SET_PRN_FOOTLINE:
        return print_command(s, cmd, length, out, changed);
    }
    if ((i = fuel_command(s, cmd, length, out, changed)) >= 0 || (i = view_command(s, cmd, length, out, changed)) >= 0)
        return i;
    return sensor_command(s, cmd, length, out, changed);
}
