/*
 * Tests the packing of an LED static area: a 4-byte total length, a 4-byte content length, then
 * the content bytes built from text that carries backslash codes. The tests check which codes
 * start and end a mode where each character takes a zero byte before it. They also check that
 * unknown codes and doubled backslashes pass through byte for byte, and that won-sign pairs are
 * rewritten.
 */
using System;
using System.Linq;
using ElectronClockSetUp;
using Xunit;

namespace Tests
{
    public class Led5kstaticAreaTests
    {
        /// <summary>
        /// Checks that getAreaLen and the first little-endian int both equal the packet length, and
        /// that the second int is 8 less. It returns only the content.
        /// </summary>
        static byte[] Content(string text)
        {
            Led5kstaticArea area = new Led5kstaticArea { text = text };
            byte[] packet = area.AreaToByteArray();
            Assert.Equal(packet.Length, area.getAreaLen());
            Assert.Equal(packet.Length, BitConverter.ToInt32(packet, 0));
            Assert.Equal(packet.Length - 8, BitConverter.ToInt32(packet, 4));
            return packet.Skip(8).ToArray();
        }

        [Fact]
        public void PacksLengthHeaderAndContent()
        {
            Led5kstaticArea area = new Led5kstaticArea { text = "Hi\\FK001AB\\nC" };
            // Total 24 = 8 + 16. "Hi" takes one byte per character. After \FK001 each character,
            // including the C after \n, gets a zero byte before it.
            byte[] expected = {
                24, 0, 0, 0,
                16, 0, 0, 0,
                0x48, 0x69,
                0x5c, 0x46, 0x4b, 0x30, 0x30, 0x31, 0x00, 0x41, 0x00, 0x42,
                0x5c, 0x6e, 0x00, 0x43 };
            Assert.Equal(expected, area.AreaToByteArray());
            Assert.Equal(expected.Length, area.getAreaLen());
        }

        [Theory]
        [InlineData("FE")]
        [InlineData("FO")]
        [InlineData("WF")]
        [InlineData("WC")]
        public void CodeEndsTwoByteMode(string code)
        {
            byte[] expected = {
                0x5c, 0x46, 0x4b, 0x30, 0x30, 0x31, 0x00, 0x41,
                0x5c, (byte)code[0], (byte)code[1], 0x31,
                0x5c, 0x43, 0x31, 0x42,
                0x5c, 0x6e, 0x42 };
            // Any of these four codes ends the zero-byte mode, so B after \C1 and after \n takes
            // one byte.
            Assert.Equal(expected, Content("\\FK001A\\" + code + "1\\C1B\\nB"));
        }

        [Fact]
        public void ShortFkSegmentIsOnlyCodeAndStartsTwoByteMode()
        {
            // \FK01 has no text after it, and \D2 does not end the mode, so x still gets a zero
            // byte.
            Assert.Equal(new byte[] { 0x5c, 0x46, 0x4b, 0x30, 0x31, 0x5c, 0x44, 0x32, 0x00, 0x78 }, Content("\\FK01\\D2x"));
        }

        [Fact]
        public void AdjacentBackslashesGiveLoneBackslashByte()
        {
            Assert.Equal(new byte[] { 0x41, 0x5c, 0x5c, 0x42 }, Content("A\\\\B"));
        }

        [Fact]
        public void SegmentWithUnknownCodeIsSentAsItStands()
        {
            Assert.Equal(new byte[] { 0x41, 0x5c, 0x46, 0x31, 0x32 }, Content("A\\F12"));
        }

        [Fact]
        public void WonSignPairIsRewrittenToBackslashCode()
        {
            // A pair of fullwidth won signs becomes one backslash, and the text field itself is
            // rewritten to "\FO1".
            Led5kstaticArea area = new Led5kstaticArea { text = "￦￦FO1" };
            Assert.Equal(new byte[] { 0x5c, 0x46, 0x4f, 0x31 }, area.AreaToByteArray().Skip(8).ToArray());
            Assert.Equal("\\FO1", area.text);
        }
    }
}
