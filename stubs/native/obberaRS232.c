/* Stand-in for obberaRS232 (serial ports, the CAN adapter at port 0x10000 and the Bluetooth
   pipe of the 2010-family instruments). A simulated instrument answers on the port that its
   [device] port= names (e.g. port=3 for COM3, port=can for the CAN adapter). The Bluetooth pipe
   comes with the Bluetooth issue; until then nothing answers there. */
#include <stdio.h>
#include <string.h>
#include "obbera2010.h"

int32_t TESTORS232_Open(uint32_t uPort, uint32_t *phDevice, uint32_t uBaudrate, uint32_t bOverlapped)
{
    char port[16];
    istate *s;
    if (uPort == 0x10000)
        snprintf(port, sizeof port, "can");
    else
        snprintf(port, sizeof port, "%u", uPort);
    for (int i = 0; (s = istate_find_nth(MODELS_2010, i)) != NULL; i++) {
        const char *p = istate_get(s, "device", 0, "port");
        if (p && !strcmp(p, port)) {
            *phDevice = dev_open_serial(istate_get(s, "device", 0, "serial"));
            istate_free(s);
            return *phDevice ? R_OK : R_E_OUTOFMEMORY;
        }
        istate_free(s);
    }
    return R_E_HANDLE;
}

int32_t TESTORS232_OpenBluetoothFromPipe(uint32_t uHandlePipe, uint32_t *phDevice)
{
    return R_E_HANDLE;
}
