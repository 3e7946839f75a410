/*
 * Packs one display area for the sign controller. The area's text is split on backslashes into
 * control segments, each segment is turned into bytes, and the pieces are joined into one content
 * block. AreaToByteArray then writes a four-byte total length, the marshalled header with its
 * DataLen set to the content size, and the content. getAreaLen runs the same parse and returns
 * only that total, which equals the length of the array AreaToByteArray returns. Both methods
 * write the rewritten text back to the text field, and repeated calls give the same result because
 * the rewrite leaves nothing for a second pass to replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ONNONLed5KSDKD.Led5kSDK;
using System.Runtime.InteropServices;

namespace ElectronClockSetUp
{
    /// <summary>
    /// One static area: a controller header struct plus the text to show, which may embed backslash
    /// control codes.
    /// </summary>
    public class Led5kstaticArea
    {
        /// <summary>
        /// Marshalled as it stands into the packet after the length prefix; AreaToByteArray
        /// overwrites its DataLen with the content byte count, and every other field must be set by
        /// the caller.
        /// </summary>
        public bx_5k_area_header header;       //区域抬头格式           
        /// <summary>
        /// Must not be null when either method runs, since both call Replace on it.
        /// </summary>
        public string text;       //区域数据  

        /// <summary>
        /// Builds the packet as [4-byte total length][header][content]. Example: text
        /// "Hi\FK001AB\nC" splits into "Hi", "FK001AB" and "nC". "Hi" gives 2 bytes; "FK001AB"
        /// gives 0x5c plus "FK001" (6 bytes) and "AB" as 00 41 00 42 (4 bytes), and sets pageType
        /// to 1; "nC" then gives 0x5c 'n' (2 bytes) and "C" as 00 43 (2 bytes). The content is 16
        /// bytes, so DataLen is 16 and the array is 20 + headerSize bytes long.
        /// </summary>
        public byte[] AreaToByteArray()
        {
            // Bytes the header takes in its marshalled layout, which is how much room it gets
            // between the length prefix and the content.
            int headerSize = Marshal.SizeOf(typeof(bx_5k_area_header));

            //时间变量的替换
            text = text.Replace("￦￦F", "\\F");            
            //初始化区域的数据
            List<byte[]> areaData = new List<byte[]>();
            // Running total of all chunk lengths, used to size the content buffer exactly.
            int dataLen = 0;
            // Only the ends of the whole text are trimmed, so leading and trailing whitespace is
            // not sent while spaces inside segments are kept.
            string trimmedText = text.Trim();
            // Split removes the backslashes; each segment after the first is a control code
            // followed by its text, and the branches below put the backslash back as the byte
            // 0x5c.
            string[] areaSplit = trimmedText.Split('\\');
            // Mode carried from segment to segment: an FK segment sets it to 1 and FE, FO, WF or
            // WC sets it back to 0. While it is 1, the text after a C, D, B, T or n code goes out
            // as two-byte characters instead of in the default code page.
            int pageType = 0;

            for (int i = 0; i < areaSplit.Length; i++)
            {
                // Segment 0 has no code in front of it, and a segment of zero or one character has
                // no two letters to test, so both skip to the branches further down; Substring(0,
                // 2) is only reached with at least two characters.
                if (i > 0 && areaSplit[i].Length > 1)
                {
                    // The comparison is case-sensitive, so "fk" does not match here and falls
                    // through to the later tests.
                    if (areaSplit[i].Substring(0, 2).Equals("FK"))
                    {
                        pageType = 1;
                        // The code is the first five characters, "FK" plus three more; anything
                        // after them is text. With five or fewer characters the segment is only
                        // the code.
                        if (areaSplit[i].Length > 5)
                        {
                            // The code part goes out in the default code page behind 0x5c, which
                            // restores the backslash Split removed; "FK001" becomes 6 bytes.
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 5));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                            // The text after the code is sent as UTF-16. .NET produces each
                            // character low byte first, and the loop below swaps every pair so the
                            // high byte comes first: "A" becomes 00 41 instead of 41 00.
                            string tempString = areaSplit[i].Remove(0, 5);
                            //Unicode字符串，先倒转字符再转换为字节数组
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            // Encoding.Unicode always yields an even byte count, so halving the
                            // length visits each pair exactly once.
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            // Short FK segment: the whole segment goes out as one code with its
                            // 0x5c prefix and no text follows, but pageType has still been set to
                            // 1.
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else if (areaSplit[i].Substring(0, 2).Equals("FE") || areaSplit[i].Substring(0, 2).Equals("FO") || areaSplit[i].Substring(0, 2).Equals("WF") || areaSplit[i].Substring(0, 2).Equals("WC"))
                    {
                        // These codes end the two-byte mode, and their whole segment, code and
                        // text together, goes out in the default code page.
                        pageType = 0;
                        var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                        var byte2 = new byte[bytes.Length + 1];
                        byte2[0] = 0x5c;
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            byte2[j + 1] = bytes[j];
                        }
                        areaData.Add(byte2);
                        dataLen += byte2.Length;
                    }
                    else if (areaSplit[i].Substring(0, 1).Equals("C") || areaSplit[i].Substring(0, 1).Equals("D") || areaSplit[i].Substring(0, 1).Equals("B") || areaSplit[i].Substring(0, 1).Equals("T"))
                    {
                        // In two-byte mode the code is the letter plus the one character after it,
                        // and the rest is text; outside that mode the whole segment goes out
                        // unchanged.
                        if (pageType == 1)
                        {
                            // Example: "C1abc" gives 0x5c 'C' '1', then "abc" swapped to 00 61 00
                            // 62 00 63.
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 2));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                            string tempString = areaSplit[i].Remove(0, 2);

                            //中文文本处理，要先倒转再转换为字符
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            // Default mode: "C1abc" goes out as 0x5c followed by its five
                            // code-page bytes.
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else if (areaSplit[i].Substring(0, 1).Equals("n"))
                    {
                        // Works like the C, D, B, T case, but the code is the single letter n, so
                        // every character after it is text.
                        if (pageType == 1)
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 1));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;

                            string tempString = areaSplit[i].Remove(0, 1);
                            //中文文本处理，要先倒转再转换为字符
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else
                    {
                        // Any other code, such as a time variable, goes out as it stands: 0x5c
                        // and the whole segment in the default code page, leaving the mode as it
                        // was.
                        var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                        var byte2 = new byte[bytes.Length + 1];
                        byte2[0] = 0x5c;
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            byte2[j + 1] = bytes[j];
                        }
                        areaData.Add(byte2);
                        dataLen += byte2.Length;
                    }
                }
                else if (i > 0)
                {
                    // A segment of zero or one character is sent as 0x5c plus its own bytes; the
                    // empty segment left between two adjacent backslashes gives a lone 0x5c.
                    var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                    var byte2 = new byte[bytes.Length + 1];
                    byte2[0] = 0x5c;
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        byte2[j + 1] = bytes[j];
                    }
                    areaData.Add(byte2);
                    dataLen += byte2.Length;
                }
                else
                {
                    // The text before the first backslash has no code, so it is sent without a
                    // 0x5c prefix; empty text leaves a 0-byte chunk here and content of length 0.
                    var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                    areaData.Add(bytes);
                    dataLen += bytes.Length;
                }
            }
            
            // dataLen is the sum of all chunk lengths, so the chunks fill this buffer with no
            // spare bytes.
            byte[] content = new byte[dataLen];
            int dataCount = 0;
            // Copies chunks in the order they were added, each at the running offset dataCount;
            // the first-chunk branch does the same thing while the offset is still 0.
            for (int i = 0; i < areaData.Count(); i++)
            {
                if (i == 0)
                {
                    for (int j = 0; j < areaData[i].Length; j++)
                    {
                        content[0 + j] = areaData[i][j];
                    }
                    dataCount = dataCount +areaData[i].Length;
                }
                else
                {
                    for (int j = 0; j < areaData[i].Length; j++)
                    {
                        content[dataCount + j] = areaData[i][j];
                    }
                    dataCount = dataCount + areaData[i].Length;
                }
            }
            //实际节目数据+节目头+4长度
            int areaLen = content.Length + headerSize + 4;
            // Must be set before StructureToPtr below, or the header copied into the packet would
            // carry an old content size.
            header.DataLen = content.Length;

            //最后整体数据
            byte[] packet = new byte[areaLen];
            // BitConverter writes the int in the machine's byte order, which is little-endian on
            // Windows; the value counts its own four bytes as well as the header and content.
            byte[] areaLenArray = BitConverter.GetBytes(areaLen);
            areaLenArray.CopyTo(packet, 0);
            // The header starts at offset 4, straight after the length prefix.
            int startAddress = areaLenArray.Length;

            //把节目抬头转成Byte数组
            IntPtr ptr = Marshal.AllocHGlobal(headerSize);
            // Lays the struct out in unmanaged memory in its marshalled form; fDeleteOld is false
            // because the newly allocated block holds no earlier structure to release.
            Marshal.StructureToPtr(header, ptr, false);
            // Copies exactly headerSize bytes of that layout into the packet at offset 4.
            Marshal.Copy(ptr, packet, startAddress, headerSize);
            // The unmanaged block is released once its bytes have been copied.
            Marshal.FreeHGlobal(ptr);

            // The content fills the rest of the array, from offset 4 + headerSize to the end.
            content.CopyTo(packet, startAddress + headerSize);
            return packet;

        }

        /// <summary>
        /// Returns content + header + 4 by running the same text rewrite and parse as
        /// AreaToByteArray, without touching header, so it gives the same total whether called
        /// before or after it. A change to the parsing in one method has to be made in the other as
        /// well, or this total and that array's length will differ.
        /// </summary>
        public int getAreaLen()
        {
            // The same header size AreaToByteArray uses, so the total here matches the length of
            // its array.
            int headerSize = Marshal.SizeOf(typeof(bx_5k_area_header));

            //时间变量的替换
            text = text.Replace("￦￦F", "\\F");
            //初始化区域的数据
            List<byte[]> areaData = new List<byte[]>();
            // Ends up as the content size the packet would have.
            int dataLen = 0;
            string trimmedText = text.Trim();
            string[] areaSplit = trimmedText.Split('\\');
            int pageType = 0;

            // Every branch in this loop matches AreaToByteArray, so each segment adds the same
            // byte count, for example 6 + 4 for "FK001AB".
            for (int i = 0; i < areaSplit.Length; i++)
            {
                if (i > 0 && areaSplit[i].Length > 1)
                {
                    if (areaSplit[i].Substring(0, 2).Equals("FK"))
                    {
                        pageType = 1;
                        if (areaSplit[i].Length > 5)
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 5));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                            string tempString = areaSplit[i].Remove(0, 5);
                            //Unicode字符串，先倒转字符再转换为字节数组
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else if (areaSplit[i].Substring(0, 2).Equals("FE") || areaSplit[i].Substring(0, 2).Equals("FO") || areaSplit[i].Substring(0, 2).Equals("WF") || areaSplit[i].Substring(0, 2).Equals("WC"))
                    {
                        pageType = 0;
                        var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                        var byte2 = new byte[bytes.Length + 1];
                        byte2[0] = 0x5c;
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            byte2[j + 1] = bytes[j];
                        }
                        areaData.Add(byte2);
                        dataLen += byte2.Length;
                    }
                    else if (areaSplit[i].Substring(0, 1).Equals("C") || areaSplit[i].Substring(0, 1).Equals("D") || areaSplit[i].Substring(0, 1).Equals("B") || areaSplit[i].Substring(0, 1).Equals("T"))
                    {
                        if (pageType == 1)
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 2));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                            string tempString = areaSplit[i].Remove(0, 2);

                            //中文文本处理，要先倒转再转换为字符
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else if (areaSplit[i].Substring(0, 1).Equals("n"))
                    {
                        if (pageType == 1)
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i].Substring(0, 1));
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;

                            string tempString = areaSplit[i].Remove(0, 1);
                            //中文文本处理，要先倒转再转换为字符
                            var bytes2 = Encoding.Unicode.GetBytes(tempString);
                            for (int idx = 0; idx < bytes2.Length / 2; idx++)
                            {
                                byte tmp = bytes2[idx * 2];
                                bytes2[idx * 2] = bytes2[idx * 2 + 1];
                                bytes2[idx * 2 + 1] = tmp;
                            }
                            areaData.Add(bytes2);
                            dataLen += bytes2.Length;
                        }
                        else
                        {
                            var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                            var byte2 = new byte[bytes.Length + 1];
                            byte2[0] = 0x5c;
                            for (int j = 0; j < bytes.Length; j++)
                            {
                                byte2[j + 1] = bytes[j];
                            }
                            areaData.Add(byte2);
                            dataLen += byte2.Length;
                        }
                    }
                    else
                    {
                        var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                        var byte2 = new byte[bytes.Length + 1];
                        byte2[0] = 0x5c;
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            byte2[j + 1] = bytes[j];
                        }
                        areaData.Add(byte2);
                        dataLen += byte2.Length;
                    }
                }
                else if (i > 0)
                {
                    var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                    var byte2 = new byte[bytes.Length + 1];
                    byte2[0] = 0x5c;
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        byte2[j + 1] = bytes[j];
                    }
                    areaData.Add(byte2);
                    dataLen += byte2.Length;
                }
                else
                {
                    var bytes = Encoding.Default.GetBytes(areaSplit[i]);
                    areaData.Add(bytes);
                    dataLen += bytes.Length;
                }
            }

            byte[] content = new byte[dataLen];
            int dataCount = 0;
            for (int i = 0; i < areaData.Count(); i++)
            {
                if (i == 0)
                {
                    for (int j = 0; j < areaData[i].Length; j++)
                    {
                        content[0 + j] = areaData[i][j];
                    }
                    dataCount = dataCount + areaData[i].Length;
                }
                else
                {
                    for (int j = 0; j < areaData[i].Length; j++)
                    {
                        content[dataCount + j] = areaData[i][j];
                    }
                    dataCount = dataCount + areaData[i].Length;
                }
            }
           
            //实际节目数据+节目头+4长度
            int areaLen = content.Length + headerSize + 4;
            // For "Hi\FK001AB\nC" this is 16 + headerSize + 4.
            return areaLen;

        }
    }

}
