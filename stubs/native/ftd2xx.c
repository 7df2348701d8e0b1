/* Stand-in for the FTDI D2XX library (ftd2xx): the USB chips of the simulated instruments of
   the first generation (stubs/instruments). Every state file in $OBBERA_INSTRUMENTS of a 330,
   335, 340 or 312 is a connected device (unless its [device] has usb=0), with the
   instrument's serial number as the chip's and the product id the driver looks for: 2 for
   the 330/335, 16 for the 340, 13 for the 312's USB adapter (vendor 0x0403). What the
   program writes goes to the simulated instrument; its answer waits in the receive queue. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include "instrument_state.h"
#include "../instruments/obbera_sim.h"

#define FT_OK 0
#define FT_INVALID_HANDLE 1
#define FT_DEVICE_NOT_FOUND 2
#define FT_DEVICE_NOT_OPENED 3
#define FT_OPEN_BY_SERIAL_NUMBER 1

typedef obbera_sim_link device;

static int product_id(const char *model)
{
    if (strcmp(model, "340") == 0)
        return 16;
    if (strcmp(model, "312") == 0)
        return 13;
    return 2;
}

/* The n-th instrument on USB; NULL if there is none. */
static istate *usb_instrument(int n)
{
    int i;
    istate *s;
    for (i = 0; (s = istate_find_nth(OBBERA_SIM_MODELS, i)); i++)
    {
        if (istate_get_int(s, "device", 0, "usb", 1) && n-- == 0)
            return s;
        istate_free(s);
    }
    return NULL;
}

int32_t FT_CreateDeviceInfoList(uint32_t *count)
{
    istate *s;
    *count = 0;
    while ((s = usb_instrument(*count)))
    {
        istate_free(s);
        (*count)++;
    }
    return FT_OK;
}

int32_t FT_GetDeviceInfoDetail(uint32_t index, uint32_t *flags, uint32_t *type, uint32_t *id, uint32_t *location,
                               char *serial, char *description, void **handle)
{
    istate *s = usb_instrument(index);
    const char *model;
    if (!s)
        return FT_DEVICE_NOT_FOUND;
    model = istate_get(s, "device", 0, "model");
    *flags = 0;
    *type = 5;      /* FT232R */
    *id = (0x0403u << 16) | product_id(model);
    *location = index + 1;
    snprintf(serial, 16, "%s", istate_get(s, "device", 0, "serial"));
    snprintf(description, 64, "obbera %s", model);
    *handle = NULL;
    istate_free(s);
    return FT_OK;
}

int32_t FT_OpenEx(const char *argument, uint32_t flags, void **handle)
{
    int i;
    istate *s;
    if (flags != FT_OPEN_BY_SERIAL_NUMBER)
        return FT_DEVICE_NOT_FOUND;
    for (i = 0; (s = usb_instrument(i)); i++)
    {
        const char *serial = istate_get(s, "device", 0, "serial");
        if (serial && strcmp(serial, argument) == 0)
        {
            device *d = calloc(1, sizeof(device));
            char channel[48];
            snprintf(channel, sizeof channel, "usb:%s", serial);
            obbera_sim_open(d, channel, OBBERA_SIM_MODELS, serial);
            istate_free(s);
            *handle = d;
            return FT_OK;
        }
        istate_free(s);
    }
    return FT_DEVICE_NOT_FOUND;
}

int32_t FT_Close(device *d)
{
    if (!d)
        return FT_INVALID_HANDLE;
    obbera_sim_close(d->channel);
    free(d);
    return FT_OK;
}

int32_t FT_SetBaudRate(device *d, uint32_t baud) { return d ? FT_OK : FT_INVALID_HANDLE; }
int32_t FT_SetTimeouts(device *d, uint32_t read, uint32_t write) { return d ? FT_OK : FT_INVALID_HANDLE; }

int32_t FT_Purge(device *d, uint32_t mask)
{
    if (!d)
        return FT_INVALID_HANDLE;
    if (mask & 1)
        d->queued = 0;
    return FT_OK;
}

int32_t FT_Write(device *d, const unsigned char *buffer, uint32_t count, uint32_t *written)
{
    if (!d)
        return FT_INVALID_HANDLE;
    if (obbera_sim_write(d, buffer, count) < 0)
        return FT_DEVICE_NOT_OPENED;    /* the instrument is gone */
    *written = count;
    return FT_OK;
}

int32_t FT_GetQueueStatus(device *d, uint32_t *count)
{
    if (!d)
        return FT_INVALID_HANDLE;
    *count = d->queued;
    return FT_OK;
}

int32_t FT_Read(device *d, unsigned char *buffer, uint32_t count, uint32_t *read)
{
    if (!d)
        return FT_INVALID_HANDLE;
    *read = obbera_sim_read(d, buffer, count);
    return FT_OK;
}

int32_t FT_GetModemStatus(device *d, uint32_t *status)
{
    istate *s;
    if (!d)
        return FT_INVALID_HANDLE;
    s = istate_find(OBBERA_SIM_MODELS, d->serial);
    if (!s)
        return FT_DEVICE_NOT_OPENED;
    istate_free(s);
    *status = 0;
    return FT_OK;
}
