// Stand-in for the native Interaction.dll (InteractProcess), outside code that cannot be had; not its
// algorithm. It lets the screen-interaction relay (005 MainViewMode/ScreenInteraction.cs) run: it hands the
// touch blocks of each cabinet on as they came. Input (4393 bytes, as ScreenInteraction fills it): header at
// 0..7, per cabinet i a 34-byte record at 8 + 34i (2 status bytes, then the 32 bytes of frame types 11-14).
// Output (4105 bytes, as ScreenInteraction.SendData reads it): the header, cabinet i's 32 bytes at 8 + 32i,
// and the low byte of the sum of bytes 8..4103 at 4104. Built with g++ by Interaction.targets as
// libInteraction.so beside ObnoVan.dll, where Mono finds DllImport("Interaction.dll").
#include <cstring>

extern "C" int InteractProcess(const unsigned char* indata, unsigned char* outdata)
{
    const int nCabinets = 128;
    unsigned char bySum = 0;
    std::memcpy(outdata, indata, 8);
    for (int i = 0; i < nCabinets; i++)
    {
        std::memcpy(outdata + 8 + 32 * i, indata + 10 + 34 * i, 32);
    }
    for (int i = 8; i < 8 + 32 * nCabinets; i++)
    {
        bySum += outdata[i];
    }
    outdata[8 + 32 * nCabinets] = bySum;
    return 0;
}
