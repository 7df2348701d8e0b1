/* Stand-in for the instruments of the first generation (330, 335, 340 and 312): one simulated
   instrument that reads the frames of the program's ObberaProtokoll (004) and answers every
   command that the drivers (014 Obbera330, 005 Obbera312) send, from the instrument's state
   file (stubs/native/instrument_state.h). Every transport stand-in hands its bytes here:
   ftd2xx.c (USB), kernel32.c (serial ports), ws2_32.c (IrDA), and the simulated radio of
   stubs/wcl (Bluetooth RFCOMM), which also reaches a 320 or 330-2010 for the probe of its ident.

   Framing (as ObberaProtokoll.cs): frame = 12 | block number (3 bytes LE) | flags (bit 0: last
   block, bit 1: no acknowledgements) | n | n payload bytes | CRC-16/MCRF4XX LE. A reply's
   payload starts with the firmware version (2 bytes LE), the opcode answered and a status
   (0: done, 1: refused). Long messages travel in blocks of 255 bytes; unless the request said
   "no acknowledgements", each block but the last waits for the 3 bytes 06 80 nn (nn: the block number's low byte). */
#ifndef OBBERA_SIM_H
#define OBBERA_SIM_H

/* The models the transports look for: */
#define OBBERA_SIM_MODELS "330|335|340|312"

/* Hands the bytes that a program wrote on a link to the instrument and gives back what the
   instrument sends in return. channel names the link (e.g. "usb:00012345", "com3"): a long
   answer's further blocks and a long request's first blocks are kept per channel. The
   instrument is the one of the models ('|'-separated) with that serial number (NULL or "":
   the first). Returns the number of answer bytes written to reply (at most capacity), 0 if
   the instrument sends nothing back, -1 if there is no such instrument. */
int obbera_sim_transact(const char *channel, const char *models, const char *serial,
                        const unsigned char *request, int length,
                        unsigned char *reply, int capacity);

/* Forgets what is kept for the channel (the link was closed). */
void obbera_sim_close(const char *channel);

/* A link of a transport stand-in to one instrument: what the program writes goes to the
   instrument (obbera_sim_transact), its answer waits in the queue until the program reads it. */
typedef struct
{
    char channel[48];
    char models[32];
    char serial[32];
    unsigned char queue[65536];
    int queued;
} obbera_sim_link;

/* Opens the link (channel, models and serial as for obbera_sim_transact). */
void obbera_sim_open(obbera_sim_link *link, const char *channel, const char *models, const char *serial);
/* Writes the bytes to the instrument; -1 if it is gone. */
int obbera_sim_write(obbera_sim_link *link, const unsigned char *data, int length);
/* Reads at most length waiting bytes; how many. */
int obbera_sim_read(obbera_sim_link *link, unsigned char *data, int length);

#endif
