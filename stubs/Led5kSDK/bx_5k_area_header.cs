/*
 * Stand-in for the area header struct of the LED sign controller vendor's SDK, which no package
 * registry serves. It holds only the member Led5kstaticArea uses: DataLen, the content byte count,
 * marshalled as a 4-byte int.
 */
using System.Runtime.InteropServices;

namespace ONNONLed5KSDKD.Led5kSDK
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct bx_5k_area_header
    {
        public int DataLen;
    }
}
