/* The state of a simulated instrument (part of the instrument stand-ins, shared/DESIGN.md
   "Instruments"): one text file per instrument in the folder that the environment variable
   OBBERA_INSTRUMENTS names. The file has [section] headers, key=value lines and '#' comments.
   A section name may repeat: the n-th [protocol] of the file is the protocol with index n.
   Every instrument file has a [device] section with at least model= and serial=.
   Callers load the file for each call, read or change it, and save it, so what one call writes
   the next call reads. */
#ifndef INSTRUMENT_STATE_H
#define INSTRUMENT_STATE_H

typedef struct istate istate;

/* The n-th instrument (in the order of the file names) whose [device] model is one of the
   '|'-separated models (NULL: any); NULL if there is none. */
istate *istate_find_nth(const char *models, int n);
/* The instrument of one of the models with that serial number (NULL or "": the first one). */
istate *istate_find(const char *models, const char *serial);

/* The value of key in the index-th section of that name; NULL if there is none. */
const char *istate_get(istate *s, const char *section, int index, const char *key);
long istate_get_int(istate *s, const char *section, int index, const char *key, long dflt);
double istate_get_double(istate *s, const char *section, int index, const char *key, double dflt);
/* Sets (or adds) key in the index-th section of that name; returns 0, or -1 if there is no
   such section. */
int istate_set(istate *s, const char *section, int index, const char *key, const char *value);
int istate_set_int(istate *s, const char *section, int index, const char *key, long value);

/* How many sections have that name; adds an empty one at the end (returns its index);
   removes the index-th one. */
int istate_count(istate *s, const char *section);
int istate_add(istate *s, const char *section);
void istate_remove(istate *s, const char *section, int index);

/* Writes the state back to its file (0: done); frees it. */
int istate_save(istate *s);
void istate_free(istate *s);

#endif
