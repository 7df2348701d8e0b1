/* The simulated 312 (see obbera_sim.h): answers the commands of the 005 driver from the
   instrument's state file: [device] identity and clock; [print] the four print texts
   (head1..head3, foot); [logger] the logger programme (counts, cycle in ms); [location]
   locations (name=); [protocol] protocols (location=, start=, cycle= in ms, chN=unit,
   resolution byte, rN=value;value;..., and an optional leak test: leak=mode,gas,stabilisation
   s,measuring s,absolute,reference,volume,pressure 1,pressure 2,difference,tolerance,leak
   rate,unit,resolution byte); [memory] size= in bytes.
   Memory keys are 6 bytes: location number (2 bytes), protocol number (2 bytes), ff ff; the
   root is ff ff ff ff ff ff. The numbers are the items' id= (given by the instrument). */
#include "sim_internal.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum
{
    OP_IDENT = 0x42, READ_STATUS = 0x43, INFO_FW = 0x44, GET_RTC = 0x45, SET_RTC = 0x46, READ_ONLINE = 0x47,
    READ_EEP_ID = 0x48, WRITE_EEP_ID = 0x49, GET_PROG_CONFIG = 0x4A, SET_PROG_CONFIG = 0x4B,
    MEM_ENUMNEW = 0xC0, MEM_ENUMNEXT = 0xC1, MEM_ENUMDELETE = 0xC2, MEM_GETATTR = 0xC3, MEM_DELITEM = 0xC4,
    MEM_AVAILSTORE = 0xC5, MEM_FREESTORE = 0xC6, OP_LEAK_RECORD = 0xC7, MEM_GETPROTCHAN = 0xC8,
    OP_READ_VALUES = 0xC9
};

#define PRINT_TEXT_ID 0x00196018u
#define TEXT_SIZE 24
#define ENUMERATIONS 8

/* The open enumerations: the parent (-1: the root, else a location index) and the next child. */
static struct { int used; int parent; int next; } s_enums[ENUMERATIONS];

static const char *print_keys[] = { "head1", "head2", "head3", "foot" };

static uint32_t packed_1990(time_t t)
{
    struct tm tm;
    localtime_r(&t, &tm);
    return (uint32_t)tm.tm_sec | (tm.tm_min << 6) | (tm.tm_hour << 12) | ((uint32_t)tm.tm_yday << 17) | ((uint32_t)(tm.tm_year - 90) << 26);
}

static time_t from_1990(uint32_t packed)
{
    struct tm tm;
    memset(&tm, 0, sizeof tm);
    tm.tm_year = ((packed >> 26) & 0x3f) + 90;
    tm.tm_mday = ((packed >> 17) & 0x1ff) + 1;     /* mktime carries the day of the year over */
    tm.tm_hour = (packed >> 12) & 0x1f;
    tm.tm_min = (packed >> 6) & 0x3f;
    tm.tm_sec = packed & 0x3f;
    tm.tm_isdst = -1;
    return mktime(&tm);
}

#define get sim_text

static void assign_ids(istate *s, const char *section)
{
    long next = 1;
    int i;
    for (i = 0; i < istate_count(s, section); i++)
        if (istate_get_int(s, section, i, "id", 0) >= next)
            next = istate_get_int(s, section, i, "id", 0) + 1;
    for (i = 0; i < istate_count(s, section); i++)
        if (istate_get_int(s, section, i, "id", 0) <= 0)
            istate_set_int(s, section, i, "id", next++);
}

static int find_id(istate *s, const char *section, unsigned id)
{
    int i;
    for (i = 0; i < istate_count(s, section); i++)
        if (istate_get_int(s, section, i, "id", 0) == (long)id)
            return i;
    return -1;
}

static int belongs(istate *s, int protocol, int location)
{
    return strcasecmp(get(s, "protocol", protocol, "location"), get(s, "location", location, "name")) == 0;
}

/* The location and protocol of a key (-1 where the key has ff ff). */
static void parse_key(istate *s, const unsigned char *key, int *location, int *protocol)
{
    *location = rd16(key) == 0xffff ? -1 : find_id(s, "location", rd16(key));
    *protocol = rd16(key + 2) == 0xffff ? -1 : find_id(s, "protocol", rd16(key + 2));
}

static int count_keys(istate *s, int protocol, const char *prefix)
{
    return sim_count(s, "protocol", protocol, prefix);
}

static long channel_value(istate *s, int protocol, int channel, int field)
{
    char key[16];
    const char *at;
    snprintf(key, sizeof key, "ch%d", channel + 1);
    at = get(s, "protocol", protocol, key);
    while (field-- > 0 && at && (at = strchr(at, ',')))
        at++;
    return at ? strtol(at, NULL, 0) : 0;
}

/* The leak-test line's field as a number. */
static double leak_field(istate *s, int protocol, int field)
{
    const char *at = istate_get(s, "protocol", protocol, "leak");
    while (at && field-- > 0 && (at = strchr(at, ',')))
        at++;
    return at ? strtod(at, NULL) : 0;
}

static void put_attributes(sbuf *out, istate *s, int location, int protocol)
{
    sb_zero(out, 8);
    if (protocol < 0)
    {
        const char *name = get(s, "location", location, "name");
        sb_u8(out, 0x03);
        sb_zero(out, 12);
        sb_put(out, name, strlen(name) + 1);
        sb_zero(out, 35 - out->length > 0 ? 35 - out->length : 0);
        return;
    }
    sb_u8(out, 0x08);
    sb_zero(out, 10);
    sb_u32(out, packed_1990(parse_time(get(s, "protocol", protocol, "start"))));
    sb_u32(out, istate_get_int(s, "protocol", protocol, "cycle", 1000));
    sb_u32(out, count_keys(s, protocol, "r"));
    sb_u16(out, count_keys(s, protocol, "ch"));
    sb_u16(out, istate_get(s, "protocol", protocol, "leak") ? 60 : 0);
}

static void put_leak_record(sbuf *out, istate *s, int protocol)
{
    time_t start = parse_time(get(s, "protocol", protocol, "start"));
    double stabilisation = leak_field(s, protocol, 2), measuring = leak_field(s, protocol, 3);
    int i;
    sb_u8(out, 0x06);
    sb_zero(out, 2);
    sb_u32(out, (uint32_t)(stabilisation * 1000));
    sb_u32(out, (uint32_t)(measuring * 1000));
    for (i = 4; i <= 6; i++)
        sb_f32(out, leak_field(s, protocol, i));
    sb_u8(out, (int)leak_field(s, protocol, 0));
    sb_u8(out, (int)leak_field(s, protocol, 1));
    sb_u32(out, packed_1990(start));
    sb_u32(out, packed_1990(start + (time_t)stabilisation));
    sb_u32(out, packed_1990(start + (time_t)(stabilisation + measuring)));
    sb_u8(out, (int)leak_field(s, protocol, 13) & 0xff);
    sb_u16(out, (int)leak_field(s, protocol, 12));
    for (i = 7; i <= 11; i++)
        sb_f32(out, leak_field(s, protocol, i));
}

static void put_values(sbuf *out, istate *s, int protocol, uint32_t begin, uint32_t length)
{
    int channels = count_keys(s, protocol, "ch"), records = count_keys(s, protocol, "r");
    int r, start = out->length;
    for (r = 0; r < records; r++)
        sim_put_record(out, s, protocol, r + 1, channels, 0);
    /* only the asked part, as far as the stored values go */
    if (begin > (uint32_t)(out->length - start))
        begin = out->length - start;
    if (length > out->length - start - begin)
        length = out->length - start - begin;
    memmove(out->data + start, out->data + start + begin, length);
    out->length = start + length;
}

static int memory_size(istate *s)
{
    return istate_get_int(s, "memory", 0, "size", 65536);
}

static int memory_used(istate *s)
{
    int p, used = 0;
    for (p = 0; p < istate_count(s, "protocol"); p++)
        used += 64 + 4 * count_keys(s, p, "ch") * count_keys(s, p, "r");
    return used + 32 * istate_count(s, "location");
}

static int enumeration(istate *s, const unsigned char *cmd, int length, sbuf *out)
{
    int i, location, protocol;
    if (cmd[0] == MEM_ENUMNEW)
    {
        if (length < 7)
            return 1;
        parse_key(s, cmd + 1, &location, &protocol);
        for (i = 0; i < ENUMERATIONS && s_enums[i].used; i++)
            ;
        if (i == ENUMERATIONS || (rd16(cmd + 1) != 0xffff && location < 0))
            return 1;
        s_enums[i].used = 1;
        s_enums[i].parent = location;
        s_enums[i].next = 0;
        sb_u16(out, i + 1);
        return 0;
    }
    if (length < 3 || (i = rd16(cmd + 1) - 1) < 0 || i >= ENUMERATIONS || !s_enums[i].used)
        return 1;
    if (cmd[0] == MEM_ENUMDELETE)
    {
        s_enums[i].used = 0;
        return 0;
    }
    /* MEM_ENUMNEXT: the number of the next location, or of the next protocol of the location */
    if (s_enums[i].parent < 0)
    {
        if (s_enums[i].next < istate_count(s, "location"))
        {
            sb_u16(out, istate_get_int(s, "location", s_enums[i].next++, "id", 0));
            return 0;
        }
    }
    else
        for (; s_enums[i].next < istate_count(s, "protocol"); s_enums[i].next++)
            if (belongs(s, s_enums[i].next, s_enums[i].parent))
            {
                sb_u16(out, istate_get_int(s, "protocol", s_enums[i].next++, "id", 0));
                return 0;
            }
    sb_u16(out, 0xffff);
    return 0;
}

int sim312_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *raw, int *changed)
{
    int location = -1, protocol = -1, i;
    const unsigned char *key = NULL;
    assign_ids(s, "location");
    assign_ids(s, "protocol");
    switch (cmd[0])
    {
    case MEM_GETATTR: case MEM_DELITEM: case OP_LEAK_RECORD:
        key = length >= 7 ? cmd + 1 : NULL;
        break;
    case MEM_GETPROTCHAN:
        key = length >= 8 ? cmd + 2 : NULL;
        break;
    case OP_READ_VALUES:
        key = length >= 15 ? cmd + 9 : NULL;
        break;
    }
    if (key)
    {
        parse_key(s, key, &location, &protocol);
        if (location < 0 || (rd16(key + 2) != 0xffff && protocol < 0))
            return 1;
    }
    else if (cmd[0] >= MEM_GETATTR && cmd[0] != MEM_AVAILSTORE && cmd[0] != MEM_FREESTORE)
        return 1;

    switch (cmd[0])
    {
    case OP_IDENT:
        sb_u16(out, 0);
        sb_u16(out, 312);
        return 0;
    case READ_STATUS:
        sb_u8(out, 0);
        return 0;
    case INFO_FW:
    {
        int major = 1, minor = 0;
        sscanf(get(s, "device", 0, "firmware"), "%d.%x", &major, &minor);
        sb_u8(out, minor);
        sb_u8(out, major);
        sb_u32(out, strtoul(get(s, "device", 0, "serial"), NULL, 10));
        return 0;
    }
    case GET_RTC:
        sb_u32(out, packed_1990(sim_now(s)));
        return 0;
    case SET_RTC:
        if (length < 5)
            return 1;
        istate_set_int(s, "device", 0, "clock_offset", (long)(from_1990(rd32(cmd + 1)) - time(NULL)));
        *changed = 1;
        return 0;
    case READ_ONLINE:
    {
        char name[16];
        const char *line;
        int n = 0;
        while (snprintf(name, sizeof name, "v%d", n + 1), istate_get(s, "live", 0, name))
            n++;
        sb_u8(out, n);
        for (i = 0; i < n; i++)
        {
            float value = 0;
            int decimals = 0;
            snprintf(name, sizeof name, "v%d", i + 1);
            line = istate_get(s, "live", 0, name);
            sscanf(line, "%f,%d", &value, &decimals);
            sb_zero(out, 2);
            sb_u8(out, decimals & 0xff);
            sb_f32(out, value);
        }
        return 0;
    }
    case READ_EEP_ID: case WRITE_EEP_ID:
    {
        uint32_t id = length >= 9 ? rd32(cmd + 5) : 0;
        char text[TEXT_SIZE + 1];
        if (id < PRINT_TEXT_ID || id >= PRINT_TEXT_ID + 4)
            return 1;
        if (cmd[0] == READ_EEP_ID)
        {
            int start = out->length;
            sb_zero(out, TEXT_SIZE);
            strncpy((char *)out->data + start, get(s, "print", 0, print_keys[id - PRINT_TEXT_ID]), TEXT_SIZE);
            return 0;
        }
        if (length < 9 + TEXT_SIZE)
            return 1;
        memcpy(text, cmd + 9, TEXT_SIZE);
        text[TEXT_SIZE] = 0;
        if (istate_count(s, "print") == 0)
            istate_add(s, "print");
        istate_set(s, "print", 0, print_keys[id - PRINT_TEXT_ID], text);
        *changed = 1;
        return 0;
    }
    case GET_PROG_CONFIG:
        sb_u8(out, 0);
        sb_u32(out, istate_get_int(s, "logger", 0, "counts", 0));
        sb_u32(out, istate_get_int(s, "logger", 0, "cycle", 1000));
        return 0;
    case SET_PROG_CONFIG:
        if (length < 10)
            return 1;
        if (istate_count(s, "logger") == 0)
            istate_add(s, "logger");
        istate_set_int(s, "logger", 0, "counts", (int32_t)rd32(cmd + 2));
        istate_set_int(s, "logger", 0, "cycle", (int32_t)rd32(cmd + 6));
        *changed = 1;
        return 0;
    case MEM_ENUMNEW: case MEM_ENUMNEXT: case MEM_ENUMDELETE:
        return enumeration(s, cmd, length, out);
    case MEM_GETATTR:
        put_attributes(out, s, location, protocol);
        return 0;
    case MEM_DELITEM:
        if (protocol >= 0)
            istate_remove(s, "protocol", protocol);
        else
        {
            for (i = istate_count(s, "protocol") - 1; i >= 0; i--)
                if (belongs(s, i, location))
                    istate_remove(s, "protocol", i);
            istate_remove(s, "location", location);
        }
        *changed = 1;
        return 0;
    case MEM_AVAILSTORE:    /* free and used bytes */
        sb_u32(out, memory_size(s) > memory_used(s) ? memory_size(s) - memory_used(s) : 0);
        sb_u32(out, memory_used(s));
        return 0;
    case MEM_FREESTORE:
        while (istate_count(s, "protocol"))
            istate_remove(s, "protocol", 0);
        while (istate_count(s, "location"))
            istate_remove(s, "location", 0);
        *changed = 1;
        return 0;
    case MEM_GETPROTCHAN:
        if (protocol < 0 || cmd[1] >= count_keys(s, protocol, "ch"))
            return 1;
        sb_zero(out, 5);
        sb_u8(out, channel_value(s, protocol, cmd[1], 1) & 0xff);
        sb_u16(out, channel_value(s, protocol, cmd[1], 0));
        return 0;
    case OP_LEAK_RECORD:
        if (protocol < 0)
            return 1;
        *raw = 1;
        put_leak_record(out, s, protocol);
        return 0;
    case OP_READ_VALUES:
        if (protocol < 0)
            return 1;
        *raw = 1;
        put_values(out, s, protocol, rd32(cmd + 1), rd32(cmd + 5));
        return 0;
    }
    return 1;
}
