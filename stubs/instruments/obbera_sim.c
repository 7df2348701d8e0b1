/* The simulated instrument of the first generation (see obbera_sim.h): the frames, the blocks
   of long messages, and the helpers the model handlers share. */
#include "obbera_sim.h"
#include "sim_internal.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_BLOCK 255
#define FLAG_LAST 0x01
#define FLAG_NO_ACK 0x02
#define BLOCK_ACK 0x06

/* What is kept per link: a request whose first blocks came, an answer whose blocks wait. */
typedef struct
{
    char name[64];
    sbuf request;
    sbuf answer;
    int next_block;
} channel;

static channel s_channels[16];

static channel *find_channel(const char *name)
{
    int i, free_slot = -1;
    for (i = 0; i < 16; i++)
    {
        if (strcmp(s_channels[i].name, name) == 0)
            return &s_channels[i];
        if (!s_channels[i].name[0] && free_slot < 0)
            free_slot = i;
    }
    if (free_slot < 0)
        free_slot = 0;
    snprintf(s_channels[free_slot].name, sizeof s_channels[free_slot].name, "%s", name);
    s_channels[free_slot].request.length = 0;
    s_channels[free_slot].answer.length = 0;
    return &s_channels[free_slot];
}

void obbera_sim_close(const char *name)
{
    channel *c = find_channel(name);
    free(c->request.data);
    free(c->answer.data);
    memset(c, 0, sizeof *c);
}

void obbera_sim_open(obbera_sim_link *link, const char *channel, const char *models, const char *serial)
{
    snprintf(link->channel, sizeof link->channel, "%s", channel);
    snprintf(link->models, sizeof link->models, "%s", models);
    snprintf(link->serial, sizeof link->serial, "%s", serial);
    link->queued = 0;
    obbera_sim_close(channel);
}

int obbera_sim_write(obbera_sim_link *link, const unsigned char *data, int length)
{
    int answer = obbera_sim_transact(link->channel, link->models, link->serial, data, length,
                                     link->queue + link->queued, sizeof link->queue - link->queued);
    if (answer < 0)
        return -1;
    link->queued += answer;
    return length;
}

int obbera_sim_read(obbera_sim_link *link, unsigned char *data, int length)
{
    if (length > link->queued)
        length = link->queued;
    memcpy(data, link->queue, length);
    memmove(link->queue, link->queue + length, link->queued - length);
    link->queued -= length;
    return length;
}

/* ---- buffers, texts, dates ---- */

void sb_put(sbuf *b, const void *data, int length)
{
    if (b->length + length > b->capacity)
    {
        b->capacity = (b->length + length) * 2 + 64;
        b->data = realloc(b->data, b->capacity);
    }
    if (data)
        memcpy(b->data + b->length, data, length);
    else
        memset(b->data + b->length, 0, length);
    b->length += length;
}

void sb_u8(sbuf *b, unsigned value) { unsigned char v = value; sb_put(b, &v, 1); }
void sb_u16(sbuf *b, unsigned value) { unsigned char v[2] = { value & 0xff, (value >> 8) & 0xff }; sb_put(b, v, 2); }
void sb_u32(sbuf *b, uint32_t value) { sb_u16(b, value & 0xffff); sb_u16(b, value >> 16); }
void sb_u64(sbuf *b, uint64_t value) { sb_u32(b, (uint32_t)value); sb_u32(b, (uint32_t)(value >> 32)); }
void sb_f32(sbuf *b, float value) { uint32_t v; memcpy(&v, &value, 4); sb_u32(b, v); }
void sb_zero(sbuf *b, int count) { sb_put(b, NULL, count); }

uint16_t rd16(const unsigned char *p) { return p[0] | (p[1] << 8); }
uint32_t rd32(const unsigned char *p) { return rd16(p) | ((uint32_t)rd16(p + 2) << 16); }
float rdf(const unsigned char *p) { float f; uint32_t v = rd32(p); memcpy(&f, &v, 4); return f; }

/* The next character of UTF-8 text (BMP only). */
static unsigned next_char(const unsigned char **text)
{
    const unsigned char *p = *text;
    unsigned c = *p++;
    if (c >= 0xe0 && p[0] && p[1])
    {
        c = ((c & 0x0f) << 12) | ((p[0] & 0x3f) << 6) | (p[1] & 0x3f);
        p += 2;
    }
    else if (c >= 0xc0 && p[0])
    {
        c = ((c & 0x1f) << 6) | (p[0] & 0x3f);
        p += 1;
    }
    *text = p;
    return c;
}

void put_utf16(unsigned char *data, const char *text, int chars)
{
    const unsigned char *p = (const unsigned char *)(text ? text : "");
    int i;
    for (i = 0; i < chars; i++)
    {
        unsigned c = *p ? next_char(&p) : 0;
        data[2 * i] = c & 0xff;
        data[2 * i + 1] = c >> 8;
    }
}

void sb_utf16(sbuf *b, const char *text, int chars)
{
    sb_zero(b, 2 * chars);
    put_utf16(b->data + b->length - 2 * chars, text, chars - 1);
}

void get_utf16(const unsigned char *data, int chars, char *text, int size)
{
    int i, at = 0;
    for (i = 0; i < chars && at < size - 4; i++)
    {
        unsigned c = rd16(data + 2 * i);
        if (!c)
            break;
        if (c < 0x80)
            text[at++] = c;
        else if (c < 0x800)
        {
            text[at++] = 0xc0 | (c >> 6);
            text[at++] = 0x80 | (c & 0x3f);
        }
        else
        {
            text[at++] = 0xe0 | (c >> 12);
            text[at++] = 0x80 | ((c >> 6) & 0x3f);
            text[at++] = 0x80 | (c & 0x3f);
        }
    }
    text[at] = 0;
}

time_t sim_now(istate *s)
{
    return time(NULL) + istate_get_int(s, "device", 0, "clock_offset", 0);
}

time_t parse_time(const char *text)
{
    struct tm tm;
    memset(&tm, 0, sizeof tm);
    if (!text || sscanf(text, "%d-%d-%d %d:%d:%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) < 3)
        return 0;
    tm.tm_year -= 1900;
    tm.tm_mon -= 1;
    tm.tm_isdst = -1;
    return mktime(&tm);
}

void format_time(time_t t, char *text, int size)
{
    struct tm tm;
    localtime_r(&t, &tm);
    strftime(text, size, "%Y-%m-%d %H:%M:%S", &tm);
}

unsigned firmware_word(istate *s)
{
    int major = 1, minor = 0;
    const char *text = istate_get(s, "device", 0, "firmware");
    if (text)
        sscanf(text, "%d.%d", &major, &minor);
    return ((major & 0xff) << 8) | (minor & 0xff);
}

const char *sim_text(istate *s, const char *section, int index, const char *key)
{
    const char *value = istate_get(s, section, index, key);
    return value ? value : "";
}

int sim_count(istate *s, const char *section, int index, const char *prefix)
{
    char key[16];
    int n = 0;
    do
        snprintf(key, sizeof key, "%s%d", prefix, ++n);
    while (istate_get(s, section, index, key));
    return n - 1;
}

void sim_put_record(sbuf *b, istate *s, int protocol, int record, int channels, int with_state)
{
    char key[16];
    const char *at;
    int c;
    snprintf(key, sizeof key, "r%d", record);
    at = sim_text(s, "protocol", protocol, key);
    for (c = 0; c < channels; c++)
    {
        while (*at == ';' || *at == ' ')
            at++;
        if (*at == 0 || *at == '-')
            sb_u32(b, 0xffffffff);
        else
            sb_f32(b, strtof(at, NULL));
        at += strcspn(at, ";");
        if (with_state)
            sb_f32(b, 0);
    }
}

/* ---- frames ---- */

static uint16_t crc16(const unsigned char *data, int length)
{
    uint16_t crc = 0xffff;
    int i, bit;
    for (i = 0; i < length; i++)
    {
        crc ^= data[i];
        for (bit = 0; bit < 8; bit++)
            crc = (crc & 1) ? (crc >> 1) ^ 0x8408 : crc >> 1;
    }
    return crc;
}

/* The length of the valid frame at data, 0 if there is none. */
static int frame_length(const unsigned char *data, int length)
{
    int n;
    uint16_t crc;
    if (length < 8 || data[0] != 0x12)
        return 0;
    n = data[5];
    if (length < n + 8)
        return 0;
    crc = crc16(data, n + 6);
    if (data[n + 6] != (crc & 0xff) || data[n + 7] != (crc >> 8))
        return 0;
    return n + 8;
}

static void put_frame(sbuf *out, int block, int flags, const unsigned char *payload, int n)
{
    unsigned char head[6] = { 0x12, block & 0xff, (block >> 8) & 0xff, (block >> 16) & 0xff, flags, n };
    uint16_t crc;
    sb_put(out, head, 6);
    sb_put(out, payload, n);
    crc = crc16(out->data + out->length - n - 6, n + 6);
    sb_u16(out, crc);
}

/* Appends block number block of the channel's answer; returns 1 if it was the last. */
static int put_answer_block(channel *c, sbuf *out, int block, int no_ack)
{
    int offset = block * MAX_BLOCK;
    int n = c->answer.length - offset;
    int last = n <= MAX_BLOCK;
    if (!last)
        n = MAX_BLOCK;
    put_frame(out, block, (last ? FLAG_LAST : 0) | (no_ack ? FLAG_NO_ACK : 0), c->answer.data + offset, n);
    return last;
}

/* Runs one whole command on the instrument; the answer payload (or bare bytes) goes to the
   channel's answer buffer. Returns 1 for a framed answer, 0 for bare bytes, -1 for none. */
static int run_command(istate *s, channel *c, const unsigned char *cmd, int length)
{
    const char *model = istate_get(s, "device", 0, "model");
    sbuf data = { 0 };
    int raw = 0, changed = 0, status;
    unsigned version = firmware_word(s);
    if (length < 1)
        return -1;
    if (strcmp(model, "312") == 0)
        status = sim312_command(s, cmd, length, &data, &raw, &changed);
    else if (strcmp(model, "320") == 0 || strcmp(model, "330-2010") == 0)
    {
        /* the 2010 family over Bluetooth: only the probe for the ident is answered here (their
           commands go through their native libraries): the type (0x40: 320, 'K': 330-2010), 1 */
        status = cmd[0] != 0x42;
        sb_u8(&data, model[1] == '2' ? 0x40 : 'K');
        sb_u8(&data, 1);
    }
    else
        status = sim330_command(s, model, cmd, length, &data, &changed);
    if (changed)
        istate_save(s);
    c->answer.length = 0;
    if (raw)
    {
        sb_put(&c->answer, data.data, data.length);
        free(data.data);
        return 0;
    }
    sb_u16(&c->answer, version);
    sb_u8(&c->answer, cmd[0]);
    sb_u8(&c->answer, status);
    if (status == 0)
        sb_put(&c->answer, data.data, data.length);
    free(data.data);
    return 1;
}

int obbera_sim_transact(const char *name, const char *models, const char *serial,
                        const unsigned char *request, int length,
                        unsigned char *reply, int capacity)
{
    istate *s = istate_find(models, serial);
    channel *c;
    sbuf out = { 0 };
    int offset = 0, result;
    if (!s)
        return -1;
    c = find_channel(name);

    /* the acknowledgement of an answer block: the next block */
    if (length == 3 && request[0] == BLOCK_ACK && c->answer.length > 0)
    {
        if (request[2] == ((c->next_block - 1) & 0xff) && c->next_block * MAX_BLOCK < c->answer.length)
        {
            if (put_answer_block(c, &out, c->next_block, 0))
                c->answer.length = 0;
            c->next_block++;
        }
    }
    else
    {
        while (offset < length)
        {
            int frame = frame_length(request + offset, length - offset);
            const unsigned char *f = request + offset;
            int kind;
            if (!frame)
                break;      /* a broken frame is not answered */
            offset += frame;
            if ((f[1] | (f[2] << 8) | (f[3] << 16)) == 0)
                c->request.length = 0;
            sb_put(&c->request, f + 6, f[5]);
            if (!(f[4] & FLAG_LAST))
            {
                if (!(f[4] & FLAG_NO_ACK))
                {
                    unsigned char ack[3] = { BLOCK_ACK, 0x80, f[1] };
                    sb_put(&out, ack, 3);
                }
                continue;
            }
            kind = run_command(s, c, c->request.data, c->request.length);
            c->request.length = 0;
            if (kind == 0)
            {
                sb_put(&out, c->answer.data, c->answer.length);
                c->answer.length = 0;
            }
            else if (kind == 1)
            {
                int no_ack = (f[4] & FLAG_NO_ACK) != 0, block = 0;
                while (!put_answer_block(c, &out, block++, no_ack) && no_ack)
                    ;
                c->next_block = block;
                if (no_ack || block * MAX_BLOCK >= c->answer.length)
                    c->answer.length = 0;
            }
        }
    }
    istate_free(s);
    result = out.length < capacity ? out.length : capacity;
    if (result)
        memcpy(reply, out.data, result);
    free(out.data);
    return result;
}
