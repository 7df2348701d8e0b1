/* Stand-in for the native libraries of the 2010 instrument family (obbera3XXE, obbera3XXT,
   obberaEmUSB, obberaRS232): the simulated instruments of shared/DESIGN.md. All four are built
   into one shared object (libobbera2010.so, mapped by dllmap in Obbera/App.config), so the
   device ids that EmUSB/RS232 hand out are known to the 3XXE/3XXT calls.
   Each call loads the instrument's state file (instrument_state.h), reads or changes it and
   saves it. The README describes the state file. */
#ifndef OBBERA2010_H
#define OBBERA2010_H
#include <stdint.h>
#include <stddef.h>
#include "instrument_state.h"
#include "obbera350_types.h"

/* result codes the drivers know (Helper2010.HandleError) */
#define R_OK 0
#define R_E_NOTIMPL ((int32_t)0x80004001)
#define R_E_INVALIDARG ((int32_t)0x80070057)
#define R_E_HANDLE ((int32_t)0x80070006)
#define R_E_OUTOFMEMORY ((int32_t)0x8007000E)
#define R_DATA_MISSING (-4)

/* the models of the family, as [device] model= names them */
#define MODELS_2010 "350|330-2010|320|300-2018|324"

/* numbers chosen on both sides: ObberaDeviceType (GetIdent), ProductID, E_DEVICETYPES */
enum { IDENT_350_CU = 1, IDENT_350_BOX = 2, IDENT_330_2 = 3, IDENT_330_BOX = 4, IDENT_330_PC = 5, IDENT_320_CU = 6, IDENT_310_IR = 7 };
enum { PID_350_CU = 14, PID_350_BOX = 15, PID_330_2010 = 20, PID_324 = 36, PID_320 = 37, PID_300_2018 = 49 };
enum { BOXTYPE_T350_CU = 0, BOXTYPE_T350_BOX = 1, BOXTYPE_T330_2 = 2 };
#define IDENT_TIME 265216u          /* the time channel of a protocol (Channels.IDENT_TIME) */
#define CHANFLAG_TIME_STAMP 3       /* E_CHAN_FLAGS.TIME_STAMP_CHANNEL */
#define CHANFLAG_DILUTION_INFO 2    /* E_CHAN_FLAGS.DILUTION_INFO */
#define NONE_NR 0xFFFFFFFFu         /* end of a folder / place / protocol listing */

/* one open connection: the instrument (by serial number) and the selected box */
typedef struct {
    int used;
    char serial[48];
    int canid;
    int mode;        /* E_DEVICE_MODE this program set */
    int folder_pos;  /* position of the folder listing (GetLoadFolder) */
    int place_pos;   /* position of the place listing (GetLoadMeasplace) */
} conn_t;

conn_t *dev_conn(uint32_t id);
/* the state of the instrument behind a device id; NULL if the id is not open or the file is gone */
istate *dev_state(uint32_t id, conn_t **conn);
uint32_t dev_open_serial(const char *serial);
/* the model's product id / ident */
int model_pid(const char *model);
int model_ident(const char *model);

/* the section name for the selected box: "name" for CAN id 1, "name:N" for box N */
const char *box_section(const conn_t *c, const char *name, char *buf, size_t size);
/* a key of the selected box: its [box] section (canid=), else [device] */
const char *box_get(istate *s, const conn_t *c, const char *key);
int box_set(istate *s, const conn_t *c, const char *key, const char *value);
/* the index of the section with key=value; -1 if none */
int find_section(istate *s, const char *section, const char *key, long value);

/* texts: UTF-8 <-> UTF-16 (the drivers' CharSet.Unicode) */
void to_utf16(uint16_t *dst, size_t max, const char *src);
uint32_t put_text(uint16_t *dst, uint32_t max, uint32_t *len, const char *src);
void from_utf16(char *dst, size_t max, const uint16_t *src, size_t n);

/* times: "YYYY-MM-DD HH:MM:SS" (the instrument's wall clock) */
int64_t parse_time(const char *text);   /* seconds of the wall clock, counted as UTC */
void format_time(int64_t t, char *buf, size_t size);
int64_t wall_now(void);
FILETIME_ to_filetime(int64_t t);
TDATE to_tdate(int64_t t);
int64_t from_tdate(TDATE d);

int save_free(istate *s);

/* keys of the index-th section: a TMEASVALUE as "value/exponent/unit", a text */
TMEASVALUE get_measvalue(istate *s, const char *sec, int i, const char *key, float v, int exp, int unit);
void set_measvalue(istate *s, const char *sec, int i, const char *key, TMEASVALUE m);
void get_text(istate *s, const char *sec, int i, const char *key, uint16_t *dst, size_t n);
void set_text(istate *s, const char *sec, int i, const char *key, const uint16_t *src, size_t n);
#endif
