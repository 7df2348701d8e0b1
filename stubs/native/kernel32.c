/* Stand-in for the kernel32 file calls of the program's serial link (Win32.cs, RS232.cs):
   CreateFileA on "\\.\COMn" opens the simulated instrument of the first generation
   (stubs/instruments) whose state file has com=n in [device]; what is written goes to it and
   its answer is read back. A port that no instrument is on does not exist (error 2), a port
   already open is busy (error 5). Errors are handed back in errno, which Mono reports as the
   last Win32 error. Named pipes are not served here. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include "instrument_state.h"
#include "../instruments/obbera_sim.h"

#define FIRST_HANDLE 0x100
#define PORTS 16

typedef struct
{
    int open;
    int port;
    uint32_t baud;
    obbera_sim_link link;
} port;

static port s_ports[PORTS];

static port *by_handle(int32_t handle)
{
    int i = handle - FIRST_HANDLE;
    return i >= 0 && i < PORTS && s_ports[i].open ? &s_ports[i] : NULL;
}

int32_t CreateFileA(const char *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                    uint32_t flags, void *template_file)
{
    const char *com = strstr(name, "COM");
    int number, i;
    istate *s;
    if (!com || sscanf(com + 3, "%d", &number) != 1)
    {
        errno = 2;
        return -1;
    }
    for (i = 0; i < PORTS; i++)
        if (s_ports[i].open && s_ports[i].port == number)
        {
            errno = 5;
            return -1;
        }
    for (i = 0; (s = istate_find_nth(OBBERA_SIM_MODELS, i)); i++)
    {
        if (istate_get_int(s, "device", 0, "com", 0) == number)
            break;
        istate_free(s);
    }
    if (!s)
    {
        errno = 2;
        return -1;
    }
    for (i = 0; i < PORTS && s_ports[i].open; i++)
        ;
    if (i == PORTS)
    {
        istate_free(s);
        errno = 4;
        return -1;
    }
    char channel[16];
    memset(&s_ports[i], 0, sizeof(port));
    s_ports[i].open = 1;
    s_ports[i].port = number;
    snprintf(channel, sizeof channel, "com%d", number);
    obbera_sim_open(&s_ports[i].link, channel, OBBERA_SIM_MODELS, istate_get(s, "device", 0, "serial"));
    istate_free(s);
    return FIRST_HANDLE + i;
}

int32_t CloseHandle(int32_t handle)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    obbera_sim_close(p->link.channel);
    p->open = 0;
    return 1;
}

/* DCB: length, baud rate, ... (Win32.DCB) */
int32_t GetCommState(int32_t handle, uint32_t *dcb)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    dcb[1] = p->baud ? p->baud : 9600;
    return 1;
}

int32_t SetCommState(int32_t handle, const uint32_t *dcb)
{
    port *p = by_handle(handle);
    if (!p || dcb[1] == 0 || dcb[1] > 921600)
        return 0;
    p->baud = dcb[1];
    return 1;
}

int32_t SetCommTimeouts(int32_t handle, const void *timeouts)
{
    return by_handle(handle) != NULL;
}

int32_t PurgeComm(int32_t handle, uint32_t flags)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    if (flags & 0x0008)
        p->link.queued = 0;
    return 1;
}

int32_t WriteFile(int32_t handle, const unsigned char *buffer, uint32_t count, uint32_t *written, void *overlapped)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    obbera_sim_write(&p->link, buffer, count);
    *written = count;
    return 1;
}

int32_t ReadFile(int32_t handle, unsigned char *buffer, uint32_t count, uint32_t *read, void *overlapped)
{
    port *p = by_handle(handle);
    if (!p)
        return 0;
    *read = obbera_sim_read(&p->link, buffer, count);
    return 1;
}
