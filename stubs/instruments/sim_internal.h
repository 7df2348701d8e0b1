/* Shared helpers of the simulated instrument (stubs/instruments): the answer buffer, texts,
   dates, and the command handlers of the models. */
#ifndef SIM_INTERNAL_H
#define SIM_INTERNAL_H

#include <stdint.h>
#include <time.h>
#include "../native/instrument_state.h"

typedef struct
{
    unsigned char *data;
    int length;
    int capacity;
} sbuf;

void sb_put(sbuf *b, const void *data, int length);
void sb_u8(sbuf *b, unsigned value);
void sb_u16(sbuf *b, unsigned value);
void sb_u32(sbuf *b, uint32_t value);
void sb_u64(sbuf *b, uint64_t value);
void sb_f32(sbuf *b, float value);
void sb_zero(sbuf *b, int count);
/* Writes the UTF-8 text as UTF-16LE into a field of chars characters (zero-filled). */
void sb_utf16(sbuf *b, const char *text, int chars);
/* Writes at most chars characters of the UTF-8 text as UTF-16LE at data (zero-terminated
   if there is room); reads such a field (up to chars characters or a zero) into UTF-8. */
void put_utf16(unsigned char *data, const char *text, int chars);
void get_utf16(const unsigned char *data, int chars, char *text, int size);

uint16_t rd16(const unsigned char *p);
uint32_t rd32(const unsigned char *p);
float rdf(const unsigned char *p);

/* The instrument's clock (the PC's time plus [device] clock_offset seconds). */
time_t sim_now(istate *s);
/* "YYYY-MM-DD HH:MM:SS" (local time) to time_t and back; 0 if it does not parse. */
time_t parse_time(const char *text);
void format_time(time_t t, char *text, int size);

/* The value of key in the index-th section ("" if there is none); how many keys
   prefix1, prefix2 ... the section has; the values of protocol record (1-based keys rN,
   values separated by ';', '-' for none) as floats (4 bytes each, 0xffffffff for none), each
   followed by a zero state float if with_state. */
const char *sim_text(istate *s, const char *section, int index, const char *key);
int sim_count(istate *s, const char *section, int index, const char *prefix);
void sim_put_record(sbuf *b, istate *s, int protocol, int record, int channels, int with_state);

/* The firmware version word of [device] firmware= ("1.23" gives 0x0117). */
unsigned firmware_word(istate *s);

/* Returns the answer's status (0: done, 1: refused); *raw set to 1 for an answer without a
   frame; *changed set to 1 when the state must be saved. */
int sim330_command(istate *s, const char *model, const unsigned char *cmd, int length, sbuf *out, int *changed);
int sim312_command(istate *s, const unsigned char *cmd, int length, sbuf *out, int *raw, int *changed);

#endif
