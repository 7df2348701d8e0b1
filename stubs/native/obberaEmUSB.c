/* Stand-in for obberaEmUSB (the USB driver of the 2010-family instruments): the simulated
   instruments of $OBBERA_INSTRUMENTS are the attached devices; each model has its product id
   (obbera2010.h, the same numbers as ElnoRex.ProductID). */
#include <stdio.h>
#include <string.h>
#include "obbera2010.h"

static uint16_t g_product;   /* the product id of the last count, which GetSerialNumber indexes */

static istate *nth_of_product(uint16_t product, uint32_t n)
{
    uint32_t k = 0;
    istate *s;
    for (int i = 0; (s = istate_find_nth(MODELS_2010, i)) != NULL; i++) {
        if (model_pid(istate_get(s, "device", 0, "model")) == product && k++ == n)
            return s;
        istate_free(s);
    }
    return NULL;
}

int32_t TESTOEMUSB_GetNumberOfDevices(uint16_t usProductID, uint32_t *puDevices)
{
    uint32_t n = 0;
    istate *s;
    g_product = usProductID;
    while ((s = nth_of_product(usProductID, n)) != NULL) {
        istate_free(s);
        n++;
    }
    *puDevices = n;
    return R_OK;
}

int32_t TESTOEMUSB_GetSerialNumber(uint32_t uDeviceNumber, uint16_t *szSerialNumber, uint32_t dwMaxLength)
{
    istate *s = nth_of_product(g_product, uDeviceNumber);
    if (!s)
        return R_E_INVALIDARG;
    put_text(szSerialNumber, dwMaxLength, NULL, istate_get(s, "device", 0, "serial"));
    istate_free(s);
    return R_OK;
}

int32_t TESTOEMUSB_OpenBySerialNumber(const uint16_t *strSerialNumber, uint32_t *puDeviceID)
{
    char serial[48];
    from_utf16(serial, sizeof serial, strSerialNumber, 47);
    istate *s = istate_find(MODELS_2010, serial);
    if (!s || strcmp(istate_get(s, "device", 0, "serial"), serial) != 0) {
        istate_free(s);
        return R_E_HANDLE;
    }
    istate_free(s);
    *puDeviceID = dev_open_serial(serial);
    return *puDeviceID ? R_OK : R_E_OUTOFMEMORY;
}
