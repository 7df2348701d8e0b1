/* Stand-in for the Windows gdi32 call GetDeviceCaps, which TReport makes while it prints or
   previews (mapped to this library by a dllmap entry in Obbera.exe.config). Mono's printing and
   preview graphics draw from the paper's corner, so the unprintable border (PHYSICALOFFSETX/Y)
   is 0; so is every index this stand-in does not know, as GDI answers for those. */

#define PHYSICALOFFSETX 112
#define PHYSICALOFFSETY 113

int GetDeviceCaps(void *hdc, int index)
{
    (void)hdc;
    switch (index)
    {
    case PHYSICALOFFSETX:
    case PHYSICALOFFSETY:
        return 0;
    default:
        return 0;
    }
}
