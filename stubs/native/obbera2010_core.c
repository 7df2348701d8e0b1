/* Stand-in for the 2010-family instrument libraries: the shared part (open connections, the
   selected box, texts and times). See obbera2010.h. */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "obbera2010.h"

#define MAX_CONN 32
static conn_t g_conn[MAX_CONN];

conn_t *dev_conn(uint32_t id)
{
    if (id < 1 || id > MAX_CONN || !g_conn[id - 1].used)
        return NULL;
    return &g_conn[id - 1];
}

istate *dev_state(uint32_t id, conn_t **conn)
{
    conn_t *c = dev_conn(id);
    if (!c)
        return NULL;
    if (conn)
        *conn = c;
    return istate_find(MODELS_2010, c->serial);
}

uint32_t dev_open_serial(const char *serial)
{
    for (int i = 0; i < MAX_CONN; i++) {
        if (!g_conn[i].used) {
            memset(&g_conn[i], 0, sizeof g_conn[i]);
            g_conn[i].used = 1;
            snprintf(g_conn[i].serial, sizeof g_conn[i].serial, "%s", serial);
            g_conn[i].canid = 1;
            return (uint32_t)(i + 1);
        }
    }
    return 0;
}

int model_pid(const char *model)
{
    if (!model) return 0;
    if (!strcmp(model, "350")) return PID_350_CU;
    if (!strcmp(model, "330-2010")) return PID_330_2010;
    if (!strcmp(model, "320")) return PID_320;
    if (!strcmp(model, "300-2018")) return PID_300_2018;
    if (!strcmp(model, "324")) return PID_324;
    return 0;
}

int model_ident(const char *model)
{
    if (!model) return 0;
    if (!strcmp(model, "330-2010")) return IDENT_330_PC;
    if (!strcmp(model, "320")) return IDENT_320_CU;
    if (!strcmp(model, "300-2018")) return IDENT_310_IR;
    return IDENT_350_CU;   /* 350 control unit and 324 */
}

const char *box_section(const conn_t *c, const char *name, char *buf, size_t size)
{
    if (c->canid <= 1)
        snprintf(buf, size, "%s", name);
    else
        snprintf(buf, size, "%s:%d", name, c->canid);
    return buf;
}

int find_section(istate *s, const char *section, const char *key, long value)
{
    int n = istate_count(s, section);
    for (int i = 0; i < n; i++)
        if (istate_get(s, section, i, key) && istate_get_int(s, section, i, key, -1) == value)
            return i;
    return -1;
}

const char *box_get(istate *s, const conn_t *c, const char *key)
{
    int b = find_section(s, "box", "canid", c->canid);
    if (b >= 0 && istate_get(s, "box", b, key))
        return istate_get(s, "box", b, key);
    return istate_get(s, "device", 0, key);
}

int box_set(istate *s, const conn_t *c, const char *key, const char *value)
{
    int b = find_section(s, "box", "canid", c->canid);
    if (b >= 0)
        return istate_set(s, "box", b, key, value);
    return istate_set(s, "device", 0, key, value);
}

/* UTF-8 to UTF-16 (characters of the Basic Multilingual Plane) */
void to_utf16(uint16_t *dst, size_t max, const char *src)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)(src ? src : "");
    while (*p && n + 1 < max) {
        uint32_t ch = *p++;
        if (ch >= 0xE0 && p[0] && p[1]) { ch = ((ch & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (ch >= 0xC0 && p[0]) { ch = ((ch & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        dst[n++] = (uint16_t)ch;
    }
    if (max)
        dst[n] = 0;
}

/* writes a text into a caller's buffer of max characters; *len (if given) gets its length + 1 */
uint32_t put_text(uint16_t *dst, uint32_t max, uint32_t *len, const char *src)
{
    if (dst && max)
        to_utf16(dst, max, src);
    uint32_t n = 0;
    if (dst && max)
        while (dst[n]) n++;
    if (len)
        *len = n + 1;
    return n;
}

void from_utf16(char *dst, size_t max, const uint16_t *src, size_t n)
{
    size_t o = 0;
    for (size_t i = 0; src && i < n && src[i] && o + 4 < max; i++) {
        uint16_t ch = src[i];
        if (ch < 0x80) dst[o++] = (char)ch;
        else if (ch < 0x800) { dst[o++] = (char)(0xC0 | (ch >> 6)); dst[o++] = (char)(0x80 | (ch & 0x3F)); }
        else { dst[o++] = (char)(0xE0 | (ch >> 12)); dst[o++] = (char)(0x80 | ((ch >> 6) & 0x3F)); dst[o++] = (char)(0x80 | (ch & 0x3F)); }
    }
    if (max)
        dst[o] = 0;
}

int64_t parse_time(const char *text)
{
    struct tm tm;
    memset(&tm, 0, sizeof tm);
    if (!text || sscanf(text, "%d-%d-%d %d:%d:%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) < 3)
        return 0;
    tm.tm_year -= 1900;
    tm.tm_mon -= 1;
    return (int64_t)timegm(&tm);
}

void format_time(int64_t t, char *buf, size_t size)
{
    time_t tt = (time_t)t;
    struct tm tm;
    gmtime_r(&tt, &tm);
    strftime(buf, size, "%Y-%m-%d %H:%M:%S", &tm);
}

int64_t wall_now(void)
{
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    return (int64_t)timegm(&tm);
}

/* the wall clock time as a Windows file time (UTC), which the drivers turn back into local time */
FILETIME_ to_filetime(int64_t t)
{
    time_t tt = (time_t)t;
    struct tm tm;
    gmtime_r(&tt, &tm);
    tm.tm_isdst = -1;
    int64_t utc = (int64_t)mktime(&tm);
    uint64_t ft = (uint64_t)(utc + 11644473600LL) * 10000000ULL;
    FILETIME_ f;
    f.dwLowDateTime = (int32_t)(uint32_t)(ft & 0xFFFFFFFFu);
    f.dwHighDateTime = (int32_t)(uint32_t)(ft >> 32);
    return f;
}

TDATE to_tdate(int64_t t)
{
    time_t tt = (time_t)t;
    struct tm tm;
    gmtime_r(&tt, &tm);
    TDATE d;
    d.wYear = (uint16_t)(tm.tm_year + 1900);
    d.byMonth = (uint8_t)(tm.tm_mon + 1);
    d.byDay = (uint8_t)tm.tm_mday;
    return d;
}

int64_t from_tdate(TDATE d)
{
    struct tm tm;
    memset(&tm, 0, sizeof tm);
    tm.tm_year = d.wYear - 1900;
    tm.tm_mon = d.byMonth - 1;
    tm.tm_mday = d.byDay;
    return (int64_t)timegm(&tm);
}

int save_free(istate *s)
{
    int r = istate_save(s);
    istate_free(s);
    return r == 0 ? R_OK : R_E_HANDLE;
}

/* a TMEASVALUE kept as "value/exponent/unit" */
TMEASVALUE get_measvalue(istate *s, const char *sec, int i, const char *key, float v, int exp, int unit)
{
    TMEASVALUE m;
    const char *t = istate_get(s, sec, i, key);
    if (t)
        sscanf(t, "%f/%d/%d", &v, &exp, &unit);
    m.Value.fValue = v;
    m.byExp = (int8_t)exp;
    m.wUnit = (uint16_t)unit;
    return m;
}

void set_measvalue(istate *s, const char *sec, int i, const char *key, TMEASVALUE m)
{
    char t[64];
    snprintf(t, sizeof t, "%g/%d/%d", m.Value.fValue, m.byExp, m.wUnit);
    istate_set(s, sec, i, key, t);
}

void get_text(istate *s, const char *sec, int i, const char *key, uint16_t *dst, size_t n)
{
    to_utf16(dst, n, istate_get(s, sec, i, key));
}

void set_text(istate *s, const char *sec, int i, const char *key, const uint16_t *src, size_t n)
{
    char t[256];
    from_utf16(t, sizeof t, src, n);
    istate_set(s, sec, i, key, t);
}

