/*
 * Pins the shared helpers of the library with fixed inputs and expected outputs: language texts,
 * the HL envelope built and parsed by ProtocolHL, BCD and hex conversions, checksums, name tables
 * and the IEC 62056 value converters. The Frames helpers turn spaced hex text into bytes and back,
 * so every expected frame reads as spaced hex.
 */
using System;
using System.Text;
using CommClientClassLibrary;
using CommClientClassLibrary.Protocol;
using Xunit;
using static CommClientClassLibrary.Tests.Frames;

namespace CommClientClassLibrary.Tests
{
    public class CommonTests
    {
        [Fact]
        public void LanguageTexts()
        {
            LanguageResource res = Res(2);
            // An id with no text gives an empty string, not an error.
            Assert.Equal(("Download succeeded", ""), (res.GetRes(189), res.GetRes(9999)));
            Assert.Equal("下装成功", Res(1).GetRes(189));
            // GetDirectory keeps everything up to and including the last slash.
            Assert.Equal("/opt/app/", res.GetDirectory("/opt/app/CheckToolkit.exe"));
        }

        [Fact]
        public void Envelope()
        {
            ProtocolHL prototol = new ProtocolHL("1234");
            byte[] bFrame = prototol.MakeFrame(Bytes("AA BB"));
            // The six bytes after 66 14 are the ID 1234 in BCD, low byte first and padded with 00;
            // 02 is the payload length, followed by AA BB.
            Assert.Equal("66 02 00 02 00 66 14 34 12 00 00 00 00 02 AA BB C1 17", Hex(bFrame));

            //数据从第15字节读取
            byte[] bData = new byte[2];
            // With a stray 00 in front, ParseFrame still finds the 66H start. It returns the count
            // of bytes copied, taken from offset 15 of the frame, which are BB C1 here.
            Assert.Equal(2, prototol.ParseFrame(Bytes("00 " + Hex(bFrame)), bData));
            Assert.Equal("BB C1", Hex(bData));
        }

        [Fact]
        public void EnvelopeErrors()
        {
            // A wrong second start byte gives -1, and so does a wrong first one.
            Assert.Equal(-1, new ProtocolHL("1234").ParseFrame(Bytes("66 02 00 02 00 68 14"), new byte[2]));
            Assert.Equal(-1, new ProtocolHL("1234").ParseFrame(Bytes("68 02 00 02 00"), new byte[2]));
            // Thirteen digits do not fit the six-byte BCD ID, so no frame is built.
            Assert.Null(new ProtocolHL("1234567890123").MakeFrame(Bytes("AA")));

            //帧不完整，或帧长超过数据缓冲区
            Assert.Equal(-1, new ProtocolHL("1234").ParseFrame(Bytes("66 02 00 02 00 66 14 34 12 00 00 00 00 02 AA"), new byte[2]));
            // A one-byte buffer is shorter than the two-byte payload, so the whole parse fails
            // with -1 instead of copying part of it.
            Assert.Equal(-1, new ProtocolHL("1234").ParseFrame(Bytes("66 02 00 02 00 66 14 34 12 00 00 00 00 02 AA BB C1 17"), new byte[1]));
        }

        [Fact]
        public void ClientsHoldTheirProtocols()
        {
            var client3202 = new HL3202Client("12345678", "127.0.0.1", 8000, Res());
            var client3203 = new HL3203Client("1234", "127.0.0.1", 8001, Res());
            BaseClient[] clients = { client3202, client3203 };
            Assert.Equal(("127.0.0.1", 8000, 8001), (clients[0].strIP, clients[0].iPort, clients[1].iPort));

            //HL信封带各自的集中器ID
            Assert.Equal("78 56 34 12 00 00", Hex(client3202.prototol.MakeFrame(Bytes("AA"))).Substring(21, 17));
            Assert.Equal("34 12 00 00 00 00", Hex(client3203.prototol.MakeFrame(Bytes("AA"))).Substring(21, 17));
        }

        [Fact]
        public void ConversionHelpers()
        {
            // ConvertAscciiToByte reads up to two hex digits as one byte; one digit gives 05H, but
            // three digits give 00H.
            Assert.Equal((0x12, 0x05, 0x00, 0xAF), (CommonClass.ConvertAscciiToByte("12"), CommonClass.ConvertAscciiToByte("5"), CommonClass.ConvertAscciiToByte("123"), CommonClass.ConvertAscciiToByte("AF")));
            Assert.Equal((0x1F, 0x0A, 0xAB), (CommonClass.GetByteForm16HexChar("1f"), CommonClass.GetByteForm16HexChar("A"), CommonClass.GetByteForm16HexChar("ABC")));
            // Null and empty input both give FFH.
            Assert.Equal((0xFF, 0xFF), (CommonClass.GetByteForm16HexChar(null), CommonClass.GetByteForm16HexChar("")));
            Assert.Equal("AF", CommonClass.GetStringFromByte(0xAF));
            // Only the first 17 of the 18 bytes are printed; each group of 16 starts on a new line
            // and each byte is preceded by a space.
            Assert.Equal("\n 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F\n 10",
                CommonClass.GetStringFromBytes(Bytes("00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F 10 11"), 17));

            byte[] bAscii = new byte[3];
            char[] cAscii = new char[3];
            Assert.Equal(3, CommonClass.GetByteFromString("HL3", bAscii));
            Assert.Equal(3, CommonClass.GetCharFromByte(bAscii, 3, cAscii));
            Assert.Equal(("48 4C 33", "HL3"), (Hex(bAscii), new string(cAscii)));

            byte[] buf = Bytes("68 80 90 0F");
            // Worked sums: 68+80+90+0F = 187H, kept as 87H; the two bytes from index 1 give 80+90
            // = 110H, kept as 10H; the XOR of all four bytes is 77H.
            Assert.Equal((0x87, 0x10, 0x77), (CommonClass.CheckSum(buf, 4), CommonClass.CheckSum(buf, 1, 2), CommonClass.CheckXor(buf)));
            Assert.Equal("90 0F", Hex(CommonClass.GetSubBytes(buf, 2, 2)));

            // Only the first two names become columns, each of type string.
            var table = CommonClass.MakeNamesTable("Meter", new[] { "Address", "Energy", "Unused" }, 2);
            Assert.Equal(("Meter", 2, "Energy", typeof(string)), (table.TableName, table.Columns.Count, table.Columns[1].ColumnName, table.Columns[1].DataType));
        }

        [Fact]
        public void BcdAddressBytes()
        {
            Assert.Equal("78 56 34 12 00 00", Hex(CommonClass.MakeStringToBytes("12345678")));
            // Spaces are dropped and digits are paired from the left, then the pairs are reversed,
            // so an odd count leaves the last digit alone: 123 becomes 03 12.
            Assert.Equal("03 12 00 00 00 00", Hex(CommonClass.MakeStringToBytes(" 123 ")));
            Assert.Null(CommonClass.MakeStringToBytes("1234567890123"));
            Assert.Null(CommonClass.MakeStringToBytes(null));
        }

        [Fact]
        public void Iec62056Values()
        {
            //8个ASCII字符为4个字节，低字节在前
            Assert.Equal(220f, CommonClass.CurrentEnergyByteConvert62056(Encoding.ASCII.GetBytes("00005C43")));
            // Read low byte first, A8 61 00 00 is the integer 25000, and the expected value is
            // 2.5.
            Assert.Equal(2.5, CommonClass.EnergyByteConvert62056(Encoding.ASCII.GetBytes("A8610000")));
            Assert.Equal(1.0, CommonClass.MaxReqandDataConvert62056(Encoding.ASCII.GetBytes("00401C45")), 12);
            Assert.Equal("2026-12-10 9:30", CommonClass.MaxReqandTimeConvert62056(Encoding.ASCII.GetBytes("7EAC2A5E")));
            // Three characters give four zero bytes, while nine characters are too many and give
            // null.
            Assert.Equal(new byte[4], CommonClass.MakeStringToBytes62056("123"));
            Assert.Null(CommonClass.MakeStringToBytes62056("123456789"));
        }
    }
}
