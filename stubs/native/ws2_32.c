/* Stand-in for the Winsock calls of the program's IrDA link (IrDA.cs): IrDA sockets to the
   simulated instruments of the first generation (stubs/instruments). A 330, 335 or 340 whose
   state file has irda=1 in [device] is in range; it calls itself "OBBERA T330", "OBBERA T335"
   or "OBBERA T340", its device id is its serial number, and it offers the service
   "IrDA:IrCOMM". What is sent goes to the simulated instrument; its answer is received. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include "instrument_state.h"
#include "../instruments/obbera_sim.h"

#define AF_IRDA 26
#define SOL_IRLMP 0xFF
#define IRLMP_ENUMDEVICES 0x10
#define FIONREAD 0x4004667Fu
#define FIRST_SOCKET 0x200
#define SOCKETS 8
#define DEVICE_INFO 29
#define IRDA_MODELS "330|335|340"

typedef struct
{
    int open;
    int connected;
    obbera_sim_link link;
} irsocket;

static irsocket s_sockets[SOCKETS];

static irsocket *by_socket(int32_t s)
{
    int i = s - FIRST_SOCKET;
    return i >= 0 && i < SOCKETS && s_sockets[i].open ? &s_sockets[i] : NULL;
}

/* The n-th instrument in range; NULL if there is none. */
static istate *in_range(int n)
{
    int i;
    istate *s;
    for (i = 0; (s = istate_find_nth(IRDA_MODELS, i)); i++)
    {
        if (istate_get_int(s, "device", 0, "irda", 0) && n-- == 0)
            return s;
        istate_free(s);
    }
    return NULL;
}

int32_t WSAStartup(uint16_t version, void *data)
{
    return 0;
}

int32_t socket(int32_t family, int32_t type, int32_t protocol)
{
    int i;
    if (family != AF_IRDA)
        return -1;
    for (i = 0; i < SOCKETS && s_sockets[i].open; i++)
        ;
    if (i == SOCKETS)
        return -1;
    memset(&s_sockets[i], 0, sizeof(irsocket));
    s_sockets[i].open = 1;
    return FIRST_SOCKET + i;
}

/* IRLMP_ENUMDEVICES: a count, then per device its id, name, hints and character set. */
int32_t getsockopt(int32_t s, int32_t level, int32_t name, unsigned char *value, int32_t *length)
{
    istate *found;
    uint32_t count = 0;
    if (!by_socket(s) || level != SOL_IRLMP || name != IRLMP_ENUMDEVICES || *length < 4)
        return -1;
    while ((int)(4 + (count + 1) * DEVICE_INFO) <= *length && (found = in_range(count)))
    {
        unsigned char *info = value + 4 + count * DEVICE_INFO;
        uint32_t id = strtoul(istate_get(found, "device", 0, "serial"), NULL, 10);
        memset(info, 0, DEVICE_INFO);
        memcpy(info, &id, 4);
        snprintf((char *)info + 4, 22, "OBBERA T%s", istate_get(found, "device", 0, "model"));
        istate_free(found);
        count++;
    }
    memcpy(value, &count, 4);
    *length = 4 + count * DEVICE_INFO;
    return 0;
}

/* SOCKADDR_IRDA: family (2 bytes), device id (4 bytes), service name (25 bytes). */
int32_t connect(int32_t s, const unsigned char *address, int32_t length)
{
    irsocket *k = by_socket(s);
    istate *found;
    uint32_t id;
    int i;
    if (!k || length < 31 || strncmp((const char *)address + 6, "IrDA:IrCOMM", 25) != 0)
        return -1;
    memcpy(&id, address + 2, 4);
    for (i = 0; (found = in_range(i)); i++)
    {
        const char *serial = istate_get(found, "device", 0, "serial");
        if (strtoul(serial, NULL, 10) == id)
        {
            char channel[48];
            snprintf(channel, sizeof channel, "irda:%s", serial);
            obbera_sim_open(&k->link, channel, IRDA_MODELS, serial);
            k->connected = 1;
            istate_free(found);
            return 0;
        }
        istate_free(found);
    }
    return -1;
}

int32_t send(int32_t s, const unsigned char *buffer, int32_t length, int32_t flags)
{
    irsocket *k = by_socket(s);
    if (!k || !k->connected)
        return -1;
    return obbera_sim_write(&k->link, buffer, length);
}

int32_t recv(int32_t s, unsigned char *buffer, int32_t length, int32_t flags)
{
    irsocket *k = by_socket(s);
    if (!k)
        return -1;
    return obbera_sim_read(&k->link, buffer, length);
}

int32_t ioctlsocket(int32_t s, uint32_t command, uint32_t *argument)
{
    irsocket *k = by_socket(s);
    if (!k || command != FIONREAD)
        return -1;
    *argument = k->link.queued;
    return 0;
}

int32_t closesocket(int32_t s)
{
    irsocket *k = by_socket(s);
    if (!k)
        return -1;
    if (k->connected)
        obbera_sim_close(k->link.channel);
    k->open = 0;
    return 0;
}
