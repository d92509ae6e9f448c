/*
 * Checks the HL3202 client end to end. Each request frame from prototolHL3202 is compared byte for
 * byte, and replies built by Head, Relay62056, At and Reply are fed to the Explain methods, whose
 * fields and result texts are asserted. Frames shown have an eight-byte head between two 68 bytes,
 * then a status byte, a two-byte length, and data units made of a two-byte ID, low byte first,
 * followed by the unit's values.
 */
using System;
using System.Linq;
using CommClientClassLibrary;
using Xunit;
using static CommClientClassLibrary.Tests.Frames;

namespace CommClientClassLibrary.Tests
{
    public class HL3202ClientTests
    {
        const string ADDRESS = "12345678";

        readonly HL3202Client client = new HL3202Client(ADDRESS, "127.0.0.1", 8000, Res());

        /// <summary>
        /// HL3202应答帧头：19个字节，数据单元从第19字节开始
        /// </summary>
        static string Head(string strStatus, string strCount = "01")
        {
            // The header is the eight-byte head, status, length 000AH, the count or meter bitmap
            // and seven zero bytes. The length is not recomputed for longer replies, and the
            // Explain methods read them anyway.
            return "68 12 34 78 56 8D 21 68 " + strStatus + " 0A 00 " + strCount + " 00 00 00 00 00 00 00 ";
        }

        /// <summary>
        /// 62056中继应答：14字节帧头，16组8个ASCII字符，5字节帧尾
        /// </summary>
        static byte[] Relay62056(string strStatus, params (int iGroup, string strValue)[] groups)
        {
            // Holds sixteen groups of eight ASCII characters, all zero by default; a test
            // overrides only the groups it needs.
            string[] strGroups = Enumerable.Repeat("00000000", 16).ToArray();
            foreach (var g in groups) strGroups[g.iGroup] = g.strValue;
            byte[] bValues = string.Concat(strGroups).Select(c => (byte)c).ToArray();
            // Byte 8 is the status, and byte 11, 03 here, is the code read on a denial.
            return Bytes("68 12 34 78 56 8D 21 68 " + strStatus + " 00 00 03 00 00").Concat(bValues).Concat(Reply("0D 0A 03")).ToArray();
        }

        [Fact]
        public void CommunicationParameters()
        {
            // Length 0018H = 24 counts the count byte, seven zero bytes and eight two-byte IDs
            // 8010 to 8017: 8 + 16. C8 is the checksum and 16 ends the frame.
            Assert.Equal("68 12 34 78 56 0D 21 68 01 18 00 01 00 00 00 00 00 00 00 10 80 11 80 12 80 13 80 14 80 15 80 16 80 17 80 C8 16",
                Hex(client.prototolHL3202.MakeFrame_ReadCommPara(ADDRESS)));

            byte[] bData = At(100, (21, 0x40), (22, 0x1F), (23, 1), (26, 127), (29, 2),
                (54, 0xAA), (55, 0xAA), (56, 0x50), (57, 0x00), (58, 0x01), (59, 0x80), (60, 0x13), (61, 0x86),
                (85, (byte)'T'), (86, (byte)'E'), (87, (byte)'N'), (88, (byte)'M'), (89, (byte)'C'),
                (92, 0x07), (93, 0x55), (96, 0x34), (97, 0x12));
            // AA bytes fill unused places. The SMS centre AA AA 50 00 01 80 13 86 reads backward
            // as 861380010050 without the AA fill, and TENMC reads backward as CMNET.
            for (int i = 74; i <= 84; i++) bData[i] = 0xAA;
            var para = client.ExplainCommReadParameter(bData);
            Assert.Equal(("127.0.0.1", 8000, 2), (para.strIP, para.iPort, para.iChannelType));
            // The city code 07 55 keeps its order, while the address 34 12 is reversed to 1234.
            Assert.Equal(("861380010050", "CMNET", "0755", "1234"), (para.strSMSCenter, para.strAPN, para.strCityCode, para.strConcenAddress));

            // Both returned units carry 00, and the success text is returned once.
            Assert.Equal("Download succeeded", client.ExplainCommDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 02 00 00 10 80 00 11 80 00")));
        }

        [Fact]
        public void MeterParameters()
        {
            // Meter index 3 becomes bitmap 08H, which is bit 3; length 34H = 52 is the 8 fixed
            // bytes plus 22 IDs of two bytes.
            Assert.Equal("68 12 34 78 56 8D 21 68 01 34 00 08 00 00 00 00 00 00 00 00 89 01 89 02 89 03 89 04 89 05 89 10 89 11 89 12 89 13 89 14 89 15 89 16 89 21 89 22 89 23 89 24 89 25 89 26 89 27 89 28 89 29 89 76 16",
                Hex(client.prototolHL3202.MakeFrame_ReadMeterPara(ADDRESS, 3)));

            // Each unit is an ID followed by BCD, low byte first: 8911 00 01 gives 0100 = 100,
            // 8914 50 01 gives 1.50, and 8926 85 gives 0.85.
            var meter = client.ExplainMeterReadParameter(1, Reply(Head("00", "06")
                + "02 89 01 00 00 00 00 00 05 89 20 11 89 00 01 14 89 50 01 23 89 25 01 26 89 85"));
            Assert.Equal((3, "000000000001", 9600, 100), (meter.iMeterIndex, meter.strAddress, meter.iBoundRate, meter.iCt));
            Assert.Equal((1.5f, 12.5f, 0.85f), (meter.fRatingCurrent, meter.fEligibilityCurrentMaxValue, meter.fkvarOutRedeemFactor));
            Assert.Equal("Normal reply", meter.strResult);

            Assert.Equal("Invalid setting", client.ExplainMeterDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 01 00 02")));
        }

        [Fact]
        public void MeterParametersOfPEA()
        {
            // Length 2AH = 42 is the 8 fixed bytes plus 17 two-byte IDs; bitmap 01 selects meter
            // 0.
            Assert.Equal("68 12 34 78 56 8D 21 68 01 2A 00 01 00 00 00 00 00 00 00 00 89 01 89 02 89 03 89 04 89 05 89 10 89 13 89 14 89 21 89 22 89 25 89 30 89 31 89 32 89 34 89 35 89 81 16",
                Hex(client.prototolHL3202.MakeFrame_ReadMeterPara_Tai(ADDRESS, 0)));

            //密码 "Z1"：每个字符4个字节，末字符在前；40字节密码区之后接着下一个数据单元
            string strPassword = "31 33 33 33 31 34 35 33" + string.Concat(Enumerable.Repeat(" FF", 32));
            // Unit 8934 holds eight BCD bytes, reversed into the 16-digit account
            // 0000000012345678. Unit 8932 after the 40-byte password area is still found, so that
            // area is read at its full length.
            var meter = client.ExplainMeterReadParameter_Tai(0, Reply(Head("00") + "31 89 08 34 89 78 56 34 12 00 00 00 00 35 89 " + strPassword + " 32 89 01"));
            Assert.Equal((0, 8, "0000000012345678", "Z1", 1), (meter.iMeterIndex, meter.iDataBit, meter.strUserAccount, meter.strPassword, meter.iStopBit));
        }

        [Fact]
        public void AlarmFlags()
        {
            Assert.Equal("68 12 34 78 56 0D 21 68 01 0A 00 01 00 00 00 00 00 00 00 33 80 D1 16",
                Hex(client.prototolHL3202.MakeFrame_ReadAlarm(ADDRESS)));

            // Alarms are numbered from 1: bit 0 of the first byte is alarm 1, and bit 7 of the
            // second byte, 80H, is alarm 16.
            var alarm = client.ExplainAlarmReadParameter(Reply(Head("00") + "33 80 01 80 00 00 00 00 00 00 00 00 00 00 00 00 00 00"));
            Assert.Equal((true, false, true, false), (alarm.IsAlarm(1), alarm.IsAlarm(2), alarm.IsAlarm(16), alarm.IsAlarm(17)));

            // Each failing unit adds its own line, ended by \n\r, in reply order.
            Assert.Equal("Error: Relay command got no reply\n\rError: Fixed-time freeze password past its grace\n\r",
                client.ExplainAlarmDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 02 00 00 10 80 01 11 80 13")));
        }

        [Fact]
        public void TerminalTime()
        {
            Assert.Equal("68 12 34 78 56 0D 21 68 01 0A 00 01 00 00 00 00 00 00 00 30 80 CE 16",
                Hex(client.prototolHL3202.MackFrame_ReadTime(ADDRESS)));

            // Six BCD bytes run second, minute, hour, day, month, two-digit year, so 53 51 22 10
            // 12 26 is 2026-12-10 22:51:53.
            var time = client.ExplainOntimeReadParameter(Reply(Head("00") + "30 80 53 51 22 10 12 26"));
            Assert.Equal((new DateTime(2026, 12, 10, 22, 51, 53), "Read successfully"), (time.dtTime, time.strResult));

            // Ten bytes end before the error code, so the text for a short reply comes back.
            Assert.Equal("Reply too short", client.ExplainOntimeDownLoadParameter(Bytes("68 12 34 78 56 8D 21 68 01 01")));
        }

        [Fact]
        public void PowerValue()
        {
            Assert.Equal("68 12 34 78 56 0D 21 68 01 0A 00 01 00 00 00 00 00 00 00 44 80 E2 16",
                Hex(client.prototolHL3202.MackFrame_Power(ADDRESS)));

            // The byte after ID 8044 is returned as the raw value 37H.
            var power = client.ExplainPowerReadParameter(Reply(Head("00") + "44 80 37"));
            Assert.Equal((true, 0x37, "Read successfully"), (power.bSuccess, power.iValue, power.strResult));

            //单条应答无错误时返回空串
            Assert.Equal("", client.ExplainPowerDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 01 00 00")));
        }

        [Fact]
        public void OutageSettings()
        {
            Assert.Equal("68 12 34 78 56 0D 21 68 01 12 00 01 00 00 00 00 00 00 00 64 80 10 82 11 82 12 82 13 82 58 16",
                Hex(client.prototolHL3202.MackFrame_StopPower(ADDRESS)));

            // Unit 8064 holds the minute, then the hour, so 30 22 is 22:30; the four units 8210 to
            // 8213 are kept as raw bytes 50H to 80H.
            var stop = client.ExplainStopPowerReadParameter(Reply(Head("00") + "64 80 30 22 10 82 50 11 82 60 12 82 70 13 82 80"));
            Assert.Equal((22, 30, 0x50, 0x60, 0x70, 0x80), (stop.iHour, stop.iMinute, stop.iValue1, stop.iValue2, stop.iValue3, stop.iValue4));
            Assert.Equal("Read successfully", stop.strResult);

            Assert.Equal("Unknown error", client.ExplainStopPowerDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 01 00 05")));
        }

        [Fact]
        public void ConcentratorMeasuredData()
        {
            // The bitmap byte 01 follows the length; the six IDs B611 to B623 are written low byte
            // first.
            Assert.Equal("68 12 34 78 56 8D 21 68 01 14 00 01 00 00 00 00 00 00 00 11 B6 12 B6 13 B6 21 B6 22 B6 23 B6 88 16",
                Hex(client.prototolHL3202.MakeFrame_ReadData(ADDRESS, 1)));

            // Values are BCD, low byte first: 9010 50 34 12 00 is 1234.50 kWh, B611 20 02 is 220
            // V, and B650 50 09 is 0.950. The B010 time carries no year, so the current year is
            // used.
            var data = client.ExplainMeterReadData(Reply(Head("00")
                + "10 90 50 34 12 00 10 A0 00 25 01 10 B0 51 22 10 12 11 B6 20 02 21 B6 50 01 40 B6 50 01 50 B6 50 09"));
            Assert.Equal((true, "Normal reply"), (data.bSuccess, data.strResult));
            // The values are joined with semicolons in reply order, and trailing zeros are
            // dropped.
            Assert.Equal("1234.5 kWh;1.25 kW[" + DateTime.Now.Year + "-12-10 22:51:00];220 V;1.5 A;1.5 kvar;0.95", data.strValue);
        }

        [Fact]
        public void RelayedIec62056Reading()
        {
            //端口1，9600波特，超时5，特征字68H，截取第14字节起128字节，预抄读命令 "/?!\r\n"
            Assert.Equal("68 12 34 78 56 0D 21 68 00 0C 00 81 05 68 0E 00 80 00 2F 3F 21 0D 0A 40 16",
                Hex(client.prototolHL3202.MakeFrame_RelayCommand(ADDRESS, 1, 9600, 5, 0x68, 14, 128, Bytes("2F 3F 21 0D 0A"))));
            //表中没有的波特率：只有端口位
            Assert.Equal(0x01, client.prototolHL3202.MakeFrame_RelayCommand(ADDRESS, 1, 19200, 5, 0x68, 14, 128, Bytes("2F"))[11]);

            //220.0f 与 50.0f、0.5f 与 1.5f 的IEEE754字节，低字节在前
            var instant = client.ExplainMeterReadData(Relay62056("00", (0, "00005C43"), (15, "00004842")), 4);
            Assert.Equal((true, "Normal reply", 4, "220 V", "50"), (instant.bSuccess, instant.strResult, instant.iCommandType, instant.strVoltA, instant.strFrequecy));

            // For command type 5, groups 0, 3 and 15 are the phase A power factor, the phase A
            // active power and the total power factor.
            var power = client.ExplainMeterReadData(Relay62056("00", (0, "0000003F"), (3, "0000C03F"), (15, "0000003F")), 5);
            Assert.Equal(("0.5", "1.5 kW", "0.5"), (power.strPFA, power.strkWA, power.strPFTotal));

            // For command type 11, group 0 gives the time of the maximum demand and group 1 gives
            // its value.
            var demand = client.ExplainMeterReadData(Relay62056("00", (0, "7EAC2A5E"), (1, "00401C45")), 11);
            Assert.Equal(("2026-12-10 9:30", "1"), (demand.strMaxkWhTotalTime, demand.strMaxkWhTotal));
        }

        [Fact]
        public void DownloadErrorCodes()
        {
            // Each code is the byte at index 11 of a one-unit download reply; 7F here, and 05 in
            // OutageSettings, both map to Unknown error.
            var codes = new (string strCode, string strText)[] {
                ("01", "Relay command got no reply"), ("02", "Invalid setting"), ("03", "Password lacks authority"),
                ("04", "No such data item"), ("11", "Fixed-time freeze has no data"), ("12", "Fixed-time freeze password wrong"),
                ("13", "Fixed-time freeze password past its grace"), ("7F", "Unknown error") };
            foreach (var code in codes)
                Assert.Equal(code.strText, client.ExplainCommDownLoadParameter(Reply("68 12 34 78 56 8D 21 68 01 01 00 " + code.strCode)));
        }

        [Fact]
        public void DeniedReplies()
        {
            // Status C0 is read as a denial, and so is 40 in the checks below.
            Assert.Equal("Denied", client.ExplainMeterReadParameter(0, Reply(Head("C0") + "00 89 01")).strResult);
            Assert.False(client.ExplainPowerReadParameter(Reply(Head("40") + "44 80 37")).bSuccess);
            // On a denial, bSuccess goes false and strResult carries the denial text.
            var data = client.ExplainMeterReadData(Reply(Head("40") + "11 B6 20 02"));
            Assert.Equal((false, "Denied"), (data.bSuccess, data.strResult));

            //62056中继否认：第11字节为错误码
            var denied = client.ExplainMeterReadData(Relay62056("40"), 4);
            // The 62056 denial takes its text from error code 03 and leaves the values empty.
            Assert.Equal((false, "Password lacks authority", ""), (denied.bSuccess, denied.strResult, denied.strVoltA));
        }

        [Fact]
        public void MeterIndexAndShortAlarmReply()
        {
            //序号0：位图为1时为第0块表，否则为位图本身
            Assert.Equal(0, client.ExplainMeterReadParameter(0, Reply(Head("00", "01"))).iMeterIndex);
            Assert.Equal(6, client.ExplainMeterReadParameter(0, Reply(Head("00", "06"))).iMeterIndex);

            // Twenty-one and thirty-six zero bytes are both too short for the alarm unit, so null
            // is returned instead of an object.
            Assert.Null(client.ExplainAlarmReadParameter(new byte[21]));
            Assert.Null(client.ExplainAlarmReadParameter(new byte[36]));
        }

        [Fact]
        public void PEAPasswordNotDecoded()
        {
            //全为填充字节，或有效长度不是4的倍数，密码为空
            string strEmpty = string.Concat(Enumerable.Repeat(" FF", 40));
            string strOdd = "31 33 33" + string.Concat(Enumerable.Repeat(" 00", 37));
            Assert.Equal("", client.ExplainMeterReadParameter_Tai(0, Reply(Head("00") + "35 89" + strEmpty)).strPassword);
            Assert.Equal("", client.ExplainMeterReadParameter_Tai(0, Reply(Head("00") + "35 89 " + strOdd)).strPassword);
        }
    }
}
