/*
 * Checks the HL3203 client: request frames from prototolHL3203 are compared byte for byte, and
 * replies are fed to the Explain methods. Frames follow 68 L L 68, where L counts the bytes from
 * the control byte up to the checksum, followed by the sum of those bytes and then 16. Download
 * and search texts come back in Chinese even though the client is built with language type 2.
 */
using System;
using CommClientClassLibrary;
using Xunit;
using static CommClientClassLibrary.Tests.Frames;

namespace CommClientClassLibrary.Tests
{
    public class HL3203ClientTests
    {
        const string ADDRESS = "1234";

        readonly HL3203Client client = new HL3203Client(ADDRESS, "127.0.0.1", 8000, Res());

        /// <summary>
        /// 下装应答：控制字00H，传送原因0BH
        /// </summary>
        static readonly byte[] DownLoadReply = Reply("68 06 06 68 00 12 34 01 00 0B");

        [Fact]
        public void ConcentratorParameters()
        {
            // L = 09 counts 6A 12 34 01 00 05 10 10 00, and their sum is D6H, the checksum.
            // Without a command, 1010 is used.
            Assert.Equal("68 09 09 68 6A 12 34 01 00 05 10 10 00 D6 16", Hex(client.prototolHL3203.ReadConcenParameter(ADDRESS)));
            // The four-character command 8030 is written low byte first as 30 80.
            Assert.Equal("68 09 09 68 6A 12 34 01 00 05 30 80 00 66 16", Hex(client.prototolHL3203.ReadConcenParameter(ADDRESS, "8030")));
            // The second text is padded with ASCII 0 to four characters, so 12 becomes 31 32 30
            // 30; L = 0EH adds these four bytes and the one value byte.
            Assert.Equal("68 0E 0E 68 63 12 34 01 00 05 10 10 00 31 32 30 30 01 93 16",
                Hex(client.prototolHL3203.WriteConcenParameter(ADDRESS, "12", new byte[] { 0x01 })));

            // Reply fields sit at fixed offsets: address 34 12 at 13, the BCD day 15H at 15, the
            // ASCII password at 18, 300 as 2C 01 (low byte first) at 95, and event flags 01 80 at
            // 140.
            byte[] bData = At(172, (4, 0x08), (9, 0x05), (13, 0x34), (14, 0x12), (15, 0x15),
                (18, (byte)'1'), (19, (byte)'2'), (20, (byte)'3'), (21, (byte)'4'),
                (75, 80), (78, 12), (95, 0x2C), (96, 0x01), (140, 0x01), (141, 0x80));
            // FF bytes after the four password characters do not become part of the password.
            for (int i = 22; i <= 33; i++) bData[i] = 0xFF;
            var para = client.ExplainConcenReadParameter(bData);
            Assert.Equal((true, "1234", 15, "1234"), (para.bSuccess, para.strAddress, para.AutoReadMeterDay, para.Password));
            // The byte 12 at offset 78 is read as 120, ten times its value.
            Assert.Equal((80, 120, 300), (para.LossVoltRate, para.OverCurrentRate, para.MainServerWaitingTime));
            // Event bits go low byte first: 01 sets flag 0, and 80H in the next byte sets flag 15.
            Assert.Equal((true, false, true), (para.Event[0][0], para.Event[0][1], para.Event[0][15]));

            Assert.Equal("下装正确", client.ExplainDownLoadConcenReadParameter(DownLoadReply));
        }

        [Fact]
        public void Time()
        {
            Assert.Equal("68 09 09 68 6A 12 34 07 00 0B 80 30 00 72 16", Hex(client.prototolHL3203.ReadTime(ADDRESS, "")));
            // The empty password becomes 30 30 30 30. The time is written in BCD as second,
            // minute, hour, weekday, day, month, year, with 04 for Thursday, 2026-12-10.
            Assert.Equal("68 14 14 68 63 12 34 07 00 0B 80 30 00 30 30 30 30 53 51 22 04 10 12 26 3D 16",
                Hex(client.prototolHL3203.WriteTime(ADDRESS, "", new DateTime(2026, 12, 10, 22, 51, 53))));

            // This reply is built with Bytes, not Reply, so the checksum place holds 00, and the
            // time is still read.
            var time = client.ExplainOntimeReadParameter(Bytes("68 10 10 68 08 12 34 07 00 05 80 30 00 53 51 22 04 10 12 26 00 16"));
            Assert.Equal((true, new DateTime(2026, 12, 10, 22, 51, 53), "Read successfully"), (time.bSuccess, time.dtTime, time.strResult));

            Assert.Equal("下装正确", client.ExplainDownLoadTimeParameter(DownLoadReply));
        }

        [Fact]
        public void MeterParametersAndSearch()
        {
            Assert.Equal("68 0F 0F 68 63 12 34 03 00 0B 30 10 00 31 30 30 30 01 02 BB 16",
                Hex(client.prototolHL3203.WriteMeterParameter(ADDRESS, "1", new byte[] { 0x01, 0x02 })));
            Assert.Equal("68 0E 0E 68 6A 12 34 03 00 0B 30 10 00 01 2C 01 2C 01 59 16",
                Hex(client.prototolHL3203.ReadMeterParameter(ADDRESS, "", 1, 300)));
            Assert.Equal("68 11 11 68 63 12 34 04 00 05 52 20 00 31 32 33 34 12 34 56 78 02 16",
                Hex(client.prototolHL3203.SearchMeterParameter(ADDRESS, "123456")));

            //表地址 123456789012 超出 int 范围
            var meter = client.ExplainMeterReadParameter(Reply("68 1A 1A 68 08 12 34 03 00 05 30 10 00 03 2C 01 12 90 78 56 34 12 02 01 24 00 00 00 DC 00 0F 00"));
            Assert.Equal((true, 3, 300, "123456789012"), (meter.bSuccess, meter.PhaseType, meter.DeviceNO, meter.MeterAddress));
            Assert.Equal((2, 1, 2400, 1, "搜索成功"), (meter.SerialPort, meter.ProtocolType, meter.BandRate, meter.CommResult, meter.SearchResult));
            Assert.Equal((220, 1.5), (meter.Volt, meter.Current));

            Assert.Equal("下装正确", client.ExplainMeterDownLoadParameter(DownLoadReply));
            Assert.Equal("已正确发送搜索命令。", client.ExplainMeterSearchParameter(DownLoadReply));
        }

        [Fact]
        public void RelayedDlt645Reading()
        {
            // A DL/T 645 read frame: each data-ID byte is raised by 33H, so 9010, sent as 10 90,
            // becomes 43 C3, and 8F is the sum of the frame from the first 68.
            Assert.Equal("68 12 90 78 56 34 12 68 01 02 43 C3 8F 16", Hex(client.prototolHL3203.RadomReadData("123456789012", "9010")));
            // The 645 frame is carried inside the HL3203 frame; L = 19H = 25 counts the eleven
            // bytes from 73 plus the fourteen frame bytes.
            Assert.Equal("68 19 19 68 73 12 34 06 82 05 10 30 00 01 0F 68 12 90 78 56 34 12 68 01 02 43 C3 8F 16 CA 16",
                Hex(client.prototolHL3203.TransmitCommond(ADDRESS, "123456789012", "9010", 1)));

            //电能按二进制读取：00H 01H 10H . 50
            var data = client.ExplainMeterReadData(Reply("68 1B 1B 68 08 12 34 06 82 05 10 30 00 01 12 68 12 90 78 56 34 12 68 81 06 43 C3 65 43 34 33 00 16"));
            Assert.Equal((true, "Normal reply", "272.5"), (data.bSuccess, data.strResult, data.strkWhTotal));

            //单项9020为反向有功总电能，与块读902F一致
            data = client.ExplainMeterReadData(Reply("68 1B 1B 68 08 12 34 06 82 05 10 30 00 01 12 68 12 90 78 56 34 12 68 81 06 53 C3 65 43 34 33 00 16"));
            Assert.Equal(("272.5", ""), (data.strRekWhTotal, data.strkvarhTotal));
        }

        [Fact]
        public void AllRatesOfOneReading()
        {
            //901F：总、尖、峰、平、谷
            var data = client.ExplainMeterReadData(Reply("68 2B 2B 68 08 12 34 06 82 05 10 30 00 01 22 68 12 90 78 56 34 12 68 81 16 52 C3 "
                + "65 43 34 33 33 34 33 33 33 35 33 33 33 36 33 33 33 37 33 33 00 16"));
            Assert.Equal(("272.5", "1", "2", "3", "4"), (data.strkWhTotal, data.strkWhTop, data.strkWhPeak, data.strkWhFlat, data.strkWhValley));
        }

        [Fact]
        public void DeniedReplies()
        {
            // Control 48H, and control 08H with this short payload, are both read as a denial.
            Assert.Equal("否认帧", client.ExplainMeterReadData(Reply("68 0A 0A 68 48 12 34 06 82 05 10 30 00 01 00")).strResult);
            Assert.Equal("否认帧", client.ExplainMeterReadData(Reply("68 0A 0A 68 08 12 34 06 82 05 10 30 00 01 00")).strResult);

            // Control 40H marks both the download and the search as failed.
            byte[] bDenied = Reply("68 06 06 68 40 12 34 01 00 0B");
            Assert.Equal("下装异常", client.ExplainMeterDownLoadParameter(bDenied));
            Assert.Equal("搜索命令异常。", client.ExplainMeterSearchParameter(bDenied));
        }

        [Fact]
        public void ConcentratorParameterCommandMustHaveFourCharacters()
        {
            // A command of three characters, or null, yields no frame.
            Assert.Null(client.prototolHL3203.ReadConcenParameter(ADDRESS, "803"));
            Assert.Null(client.prototolHL3203.ReadConcenParameter(ADDRESS, null));
        }
    }
}
