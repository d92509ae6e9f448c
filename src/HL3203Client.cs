/*
 * Decodes reply frames from an HL3203 concentrator into result objects and status strings, and
 * builds a ProtocolHL framer for the concentrator ID plus a ProtocalHL3203 instance. Each Explain
 * method takes one received byte array and reads values at fixed byte offsets, with no length
 * check. Write replies become a fixed success or failure string. Read replies fill one of the
 * nested result classes. The parameter and time readers count a reply as good when byte 4 is 8 and
 * byte 9 is 5, the meter-data reader checks byte 4 alone, and every write-reply reader expects
 * byte 4 to be 0 and byte 9 to be 11.
 */
using System;

using CommClientClassLibrary.Protocol;

namespace CommClientClassLibrary
{
    /// <summary>
    /// 3203客户端类
    /// </summary>
    public class HL3203Client : BaseClient
    {
        /// <summary>
        /// Passes the IP and port to BaseClient and keeps the concentrator ID and language
        /// resource. A null resource only fails later, when ExplainOntimeReadParameter or
        /// ExplainMeterReadData look up their result text.
        /// </summary>
        public HL3203Client(string _strConcenID, string _strIP, int _iPort, LanguageResource _res)
            : base(_strIP, _iPort)
        {
            strConcenID = _strConcenID;
            res = _res;
            // The framer gets its own reference to the ID string, so assigning a new strConcenID
            // afterwards does not change the ID that MakeFrame puts into outgoing frames.
            prototol = new ProtocolHL(strConcenID);
            prototolHL3203 = new ProtocalHL3203();
        }

        /// <summary>
        /// Read only by ExplainOntimeReadParameter and ExplainMeterReadData, which take their
        /// success text from it through GetRes.
        /// </summary>
        private LanguageResource res = null;

        /// <summary>
        /// HL3203协议类
        /// </summary>
        public ProtocalHL3203 prototolHL3203 = null;

        /// <summary>
        /// HL协议类
        /// </summary>
        public ProtocolHL prototol = null;

        /// <summary>
        /// 集中器ID
        /// </summary>
        public string strConcenID = "";

        /// <summary>
        /// 集中器通用参数返回值
        /// </summary>
        public class ConcenParameter
        {
            /// <summary>
            /// 接收数据是否正确
            /// </summary>
            public bool bSuccess = false;

            /// <summary>
            /// 集中器通讯地址
            /// </summary>
            public string strAddress = "";

            /// <summary>
            /// 自动抄表日
            /// </summary>
            public int AutoReadMeterDay = 1;

            /// <summary>
            /// 1:3相表时间
            /// </summary>
            public int SinglePhaseReadTime = 0;

            /// <summary>
            /// 3:3相表时间
            /// </summary>
            public int ThreePhaseReadTime = 0;

            /// <summary>
            /// 密码
            /// </summary>
            public string Password = "";          

            /// <summary>
            /// 重复抄表补抄时间
            /// </summary>
            public int RepeatMeterReadTime = 0;

            /// <summary>
            /// 失压比
            /// </summary>
            public int LossVoltRate = 0;

            /// <summary>
            /// 过压比
            /// </summary>
            public int OverVoltRate = 0;

            /// <summary>
            /// 失流比
            /// </summary>
            public int LossCurrentRate = 0;

            /// <summary>
            /// 过流比
            /// </summary>
            public int OverCurrentRate = 0;

            /// <summary>
            /// 不平衡比
            /// </summary>
            public int UnbalanceCurrentRate = 0;

            /// <summary>
            /// 抄表等待时间
            /// </summary>
            public int ReadWaitingTime = 0;

            /// <summary>
            /// 转存等待时间
            /// </summary>
            public int TransferWaitingTime = 0;

            /// <summary>
            /// 主站召测等待时间
            /// </summary>
            public int MainServerWaitingTime = 0;

            /// <summary>
            /// 事件记录设置
            /// </summary>
            public bool[][] Event = null;


            /// <summary>
            /// Copies every decoded concentrator setting as given. Event is stored by reference, so
            /// the caller and this object share the same jagged array and changes through either
            /// are seen by both.
            /// </summary>
            public ConcenParameter(
                                    bool _bSuccess,
                                    string _strAddress,
                                    int _AutoReadMeterDay,
                                    int _SinglePhaseReadTime,
                                    int _ThreePhaseReadTime,
                                    string _Password,
                                    int _RepeatMeterReadTime,
                                    int _LossVoltRate,
                                    int _OverVoltRate,
                                    int _LossCurrentRate,
                                    int _OverCurrentRate,
                                    int _UnbalanceCurrentRate,
                                    int _ReadWaitingTime,
                                    int _TransferWaitingTime,
                                    int _MainServerWaitingTime,
                                    bool[][] _Event
                                    )
            {

                bSuccess = _bSuccess;
                strAddress = _strAddress;
                AutoReadMeterDay = _AutoReadMeterDay;
                SinglePhaseReadTime = _SinglePhaseReadTime;
                ThreePhaseReadTime = _ThreePhaseReadTime;
                Password = _Password;
                RepeatMeterReadTime = _RepeatMeterReadTime;
                LossVoltRate = _LossVoltRate;
                OverVoltRate = _OverVoltRate;
                LossCurrentRate = _LossCurrentRate;
                OverCurrentRate = _OverCurrentRate;
                UnbalanceCurrentRate = _UnbalanceCurrentRate;
                ReadWaitingTime = _ReadWaitingTime;
                TransferWaitingTime = _TransferWaitingTime;
                MainServerWaitingTime = _MainServerWaitingTime;
                Event = _Event;
            }
    }
        
        /// <summary>
        /// 解释集中器参数
        /// </summary>
        /// <returns></returns>
        public ConcenParameter ExplainConcenReadParameter(byte[] bData)
        {
            //是否是成功的集中器读取参数数据
            bool bSuccess = (bData[4] == 8 && bData[9] == (byte)5)?true:false;    

            //通讯地址
            string strAddress = "";

            //自动抄表日
            int AutoReadMeterDay = 1;

            //1:3相表时间
            int SinglePhaseReadTime = 0;

            //3:3相表时间
            int ThreePhaseReadTime = 0;

            //密码
            string Password = "";

            //重复抄表补抄时间
            int RepeatMeterReadTime = 0;

            //失压比
            int LossVoltRate = 0;

            //过压比
            int OverVoltRate = 0;

            //失流比
            int LossCurrentRate = 0;

            //过流比
            int OverCurrentRate = 0;

            //不平衡比
            int UnbalanceCurrentRate = 0;

            //抄表等待时间
            int ReadWaitingTime = 0;

            //转存等待时间
            int TransferWaitingTime = 0;

            //主站召测等待时间
            int MainServerWaitingTime = 0;

            // All offsets are fixed. The address starts at byte 13, the scalar settings and
            // password follow, the ratios sit at 75–79, the wait times at 83, 84 and 95–96, and
            // the event bitmaps at 140–171. bData must therefore hold at least 172 bytes or an
            // IndexOutOfRangeException is thrown. Decoding runs even when bSuccess is false.
            int wPos = 13;

            //通讯地址
            strAddress = CommonClass.GetStringFromByte(bData[wPos + 1]) + CommonClass.GetStringFromByte(bData[wPos]);
            // Two address bytes were consumed, with byte 14 written before byte 13 in the text.
            // The cursor now points at the auto-read day in byte 15.
            wPos += 2;

            //自动抄表日
            AutoReadMeterDay = int.Parse(CommonClass.GetStringFromByte(bData[wPos]));
            // The day came from byte 15 through GetStringFromByte and int.Parse, which throws
            // FormatException unless that text is an integer. The cursor moves on to the
            // single-phase time in byte 16.
            wPos++;

            //1:3相表时间
            SinglePhaseReadTime = (int)bData[wPos];
            // The single-phase time is the raw binary value of byte 16, not parsed text. The
            // three-phase time follows in byte 17.
            wPos ++;

            //3:3相表时间
            ThreePhaseReadTime = (int)bData[wPos];
            // After byte 17 the cursor reaches the 16-byte password field at bytes 18–33.
            wPos ++;

            //密码
            for (int i = 15; i >= 0; i--)
            {
                // The loop walks from the last password byte to the first and prepends each
                // character, so the text keeps buffer order. Every 0xFF byte is dropped wherever
                // it appears. For example, '1', '2', '3' followed by thirteen 0xFF bytes gives
                // "123".
                if((byte)255 == bData[i + wPos])
                {
                    continue;
                }
                else
                {
                    // Each byte is cast straight to one char, so every password character comes
                    // from a single byte.
                    Password = (char)bData[i + wPos] + Password;
                }
            }
            // The cursor lands on byte 34, the repeat-read retry time, and every later field uses
            // absolute offsets instead of wPos. Of those fields, only the over-current ratio is
            // scaled: byte 78 is multiplied by 10, so 12 gives 120. Only the main-station wait
            // spans two bytes, low byte 95 plus high byte 96 times 256, so 0x2C, 0x01 gives 300.
            wPos += 16;

            //重复抄表补抄时间
            RepeatMeterReadTime = (int)bData[wPos];      

            //失压比
            LossVoltRate = (int)bData[75];      

            //过压比
            OverVoltRate = (int)bData[76]; 

            //失流比
            LossCurrentRate = (int)bData[77];

            //过流比
            OverCurrentRate = (int)bData[78] * 10;

            //不平衡比
            UnbalanceCurrentRate = (int)bData[79]; 

            //抄表等待时间
            ReadWaitingTime = (int)bData[83];

            //转存等待时间
            TransferWaitingTime = (int)bData[84];

            //主站召测等待时间
            MainServerWaitingTime = (int)bData[95] + (int)bData[96] * 256;

            //事件记录设置
            wPos = 140;
            // Each filled row is one little-endian 16-bit word, taken from the bytes at 140 + 2i
            // and 141 + 2i and expanded into 16 flags.
            bool[][] Event = new bool[24][];
            for(int i=0; i<16; i++)
            {
                Event[i] = new bool[16];
                // For example, bytes 0x05, 0x01 give 5 + 1 * 256 = 261 (0x0105), so flags 0, 2 and
                // 8 become true and the other thirteen stay false.
                int bBit = (int)bData[wPos + i * 2] + (int)bData[wPos + i * 2 + 1] * 256;
                // bitValue doubles on each pass (1, 2, 4 … 32768), so step j tests bit j of the
                // word.
                int bitValue = 1;
                for(int j=0; j< 16; j++)
                {
                    int bResult = bBit & bitValue;
                    Event[i][j] = (bResult > 0?true:false);
                    bitValue *= 2;
                }
            }

            // bSuccess is passed through unchanged, so callers must test it. All other fields are
            // filled whether or not the reply matched the expected bytes.
            return new ConcenParameter( bSuccess,
                                        strAddress,
                                        AutoReadMeterDay,
                                        SinglePhaseReadTime,
                                        ThreePhaseReadTime,
                                        Password,
                                        RepeatMeterReadTime,
                                        LossVoltRate,
                                        OverVoltRate,
                                        LossCurrentRate,
                                        OverCurrentRate,
                                        UnbalanceCurrentRate,
                                        ReadWaitingTime,
                                        TransferWaitingTime,
                                        MainServerWaitingTime,
                                        Event);
        }

        /// <summary>
        /// 解释集中器参数下装
        /// </summary>
        /// <returns></returns>
        public string ExplainDownLoadConcenReadParameter(byte[] bData)
        {
            //是否下装成功
            string strRet = (bData[4] == 0 && bData[9] == (byte)11)?"下装正确":"下装异常";

            // Only bytes 4 and 9 are read, so bData needs at least 10 bytes. A match of 0 and 11
            // gives the fixed success text and anything else the failure text. Neither string
            // comes from the language resource.
            return strRet;
        }

        /// <summary>
        /// 时间返回值
        /// </summary>
        public class OntimeParameter
        {
            /// <summary>
            /// 接收数据是否正确
            /// </summary>
            public bool bSuccess = false;

            /// <summary>
            /// 系统时间
            /// </summary>
            public DateTime dtTime;

            /// <summary>
            /// 下装成功与否
            /// </summary>
            public string strResult = "";

            /// <summary>
            /// Stores the flag, the parsed concentrator time and the result text exactly as given.
            /// </summary>
            public OntimeParameter(
									bool _bSuccess,
									DateTime _dtTime,
									string _strResult
									)
            {

				bSuccess = _bSuccess;
				dtTime = _dtTime;
				strResult = _strResult;
            }
        }

        /// <summary>
        /// 解析时间
        /// </summary>
        /// <returns></returns>
        public OntimeParameter ExplainOntimeReadParameter(byte[] bData)
        {
            //是否是成功的读取时间数据
            bool bSuccess = (bData[4] == 8 && bData[9] == (byte)5) ? true : false;

            //系统时间
            string strTime = "";
            // The timestamp text is built as "20", then year, month and day from bytes 19, 18 and
            // 17, then hour, minute and second from bytes 15, 14 and 13. Byte 16 is not read. The
            // separators are '-', ' ' and ':', so the bytes appear in reverse order of their
            // position in the reply.
            strTime = "20" + CommonClass.GetStringFromByte(bData[19]) + "-"
              + CommonClass.GetStringFromByte(bData[18]) + "-" + CommonClass.GetStringFromByte(bData[17])
              + " " + CommonClass.GetStringFromByte(bData[15]) + ":" + CommonClass.GetStringFromByte(bData[14])
              + ":" + CommonClass.GetStringFromByte(bData[13]);

            // DateTime.Parse uses the current culture and throws FormatException when the text is
            // not a valid date, for example a month of 13. This happens even when bSuccess is
            // false, so a failed reply can throw before any result is returned.
            DateTime dtSysTime = DateTime.Parse(strTime);

            // The result text is resource entry 177 whatever the value of bSuccess.
            string strResult = res.GetRes(177);

            return new OntimeParameter(bSuccess, dtSysTime, strResult);
        }
        

        /// <summary>
        /// 解释时间下装
        /// </summary>
        /// <returns></returns>
        public string ExplainDownLoadTimeParameter(byte[] bData)
        {
            //是否下装成功
            string strRet = (bData[4] == 0 && bData[9] == (byte)11) ? "下装正确" : "下装异常";

            // Applies the same byte 4 = 0 and byte 9 = 11 test, with the same two fixed strings,
            // as the concentrator parameter write reply.
            return strRet;
        }

        /// <summary>
        /// 电能表下装返回值
        /// </summary>
        public class MeterParameter
        {
            /// <summary>
            /// 接收数据是否正确
            /// </summary>
            public bool bSuccess = false;

            /// <summary>
            /// 相别
            /// </summary>
            public int PhaseType =-1;

            /// <summary>
            /// 表序号
            /// </summary>
            public int DeviceNO = -1;

            /// <summary>
            /// 表地址
            /// </summary>
            public string MeterAddress = "";

            /// <summary>
            /// 端口号
            /// </summary>
            public int SerialPort = -1;

            /// <summary>
            /// 协议号
            /// </summary>
            public int ProtocolType = -1;

            /// <summary>
            /// 波特率
            /// </summary>
            public int BandRate = -1;

            /// <summary>
            /// 通讯结果
            /// </summary>
            public int CommResult = -1;

            /// <summary>
            /// 搜索结果
            /// </summary>
            public string SearchResult = "";

            /// <summary>
            /// 上次抄表电压
            /// </summary>
            public int Volt = -1;

            /// <summary>
            /// 上次抄表电流
            /// </summary>
            public double Current = -1;

            /// <summary>
            /// Copies each decoded meter field. The assignments run in a different order from the
            /// parameters, but each field receives its matching argument.
            /// </summary>
            public MeterParameter(
								bool _bSuccess,
								int _PhaseType,
								int _DeviceNO,
            					string _MeterAddress,
								int _SerialPort,
								int _ProtocolType,
								int _BandRate,
								int _CommResult,
            					string _SearchResult,
								int _Volt,
								double _Current
								)
            {

				bSuccess = _bSuccess;
				PhaseType = _PhaseType;
				DeviceNO = _DeviceNO;
				MeterAddress = _MeterAddress;
				SerialPort = _SerialPort;
				BandRate = _BandRate;
				ProtocolType = _ProtocolType;
				CommResult = _CommResult;
				SearchResult = _SearchResult;
				Volt = _Volt;
				Current = _Current;
            }
        }
        /// <summary>
        /// 解释电表下装
        /// </summary>
        /// <returns></returns>
        public string ExplainMeterDownLoadParameter(byte[] bData)
        {
            //是否下装成功
            string strRet = (bData[4] == 0 && bData[9] == (byte)11) ? "下装正确" : "下装异常";
            
            // Uses the write-reply test on bytes 4 and 9 and returns the fixed success or failure
            // text.
            return strRet;
        }

        /// <summary>
        /// 解释电表搜索
        /// </summary>
        /// <returns></returns>
        public string ExplainMeterSearchParameter(byte[] bData)
        {
            //是否下装成功
            string strRet = (bData[4] == 0 && bData[9] == (byte)11) ? "已正确发送搜索命令。" : "搜索命令异常。";

            // A match only reports that the search command was accepted and carries no search
            // outcome. ExplainMeterReadParameter decodes that outcome from its status byte.
            return strRet;
        }

        /// <summary>
        /// 解释电表参数
        /// </summary>
        /// <returns></returns>
        public MeterParameter ExplainMeterReadParameter(byte[] bData)
        {
            //成功标志
            bool bSuccess = false;

            // Decodes one meter record starting at byte 13. The highest index read is 31, so bData
            // must hold at least 32 bytes. The remaining fields are decoded even when this test
            // fails.
            bSuccess = (bData[4] == 8 && bData[9] == (byte)5) ? true : false;

            //相别
            int PhaseType =-1;

            //表序号
            int DeviceNO = -1;

            //地址
            string MeterAddress = "";

            //端口号
            int SerialPort = -1;

            //协议类型
            int ProtocolType = -1;

            //波特率
            int BandRate = -1;

            //通讯结果
            int CommResult = -1;

            //搜索结果
            string SearchResult = "";

            //上次抄表电压
            int Volt =-1;

            //上次抄表电流
            double Current =-1;

            // Every following offset is relative to this record start at byte 13.
            int wPos = 13;

            // The phase type is the raw value of byte 13.
            PhaseType = (int)bData[wPos];

            // The device number is little-endian in bytes 14 and 15. For example, 0x2C, 0x01 give
            // 44 + 256 = 300.
            DeviceNO = (int)bData[wPos + 1] + (int)bData[wPos + 2] * 256;

            // The six address bytes 16–21 are joined from last to first, so byte 21 provides the
            // leading text.
            MeterAddress = CommonClass.GetStringFromByte(bData[wPos + 8])
                         + CommonClass.GetStringFromByte(bData[wPos + 7])
                         + CommonClass.GetStringFromByte(bData[wPos + 6])
                         + CommonClass.GetStringFromByte(bData[wPos + 5])
                         + CommonClass.GetStringFromByte(bData[wPos + 4])
                         + CommonClass.GetStringFromByte(bData[wPos + 3]);

            // Parsing as long and printing again drops leading zeros, so "000012345678" becomes
            // "12345678". Text that long.Parse rejects throws FormatException or
            // OverflowException.
            MeterAddress = (long.Parse(MeterAddress)).ToString();

            // The serial port and the protocol number are the raw values of bytes 22 and 23.
            SerialPort = (int)bData[wPos + 9];

            ProtocolType = (int)bData[wPos + 10];

            // Byte 24 is turned into text, parsed as an integer and multiplied by 100, so text
            // "96" gives 9600. Non-numeric text throws FormatException.
            BandRate = int.Parse(CommonClass.GetStringFromByte(bData[wPos + 11]))*100;

            // Status byte 25 sets the search text. Only 0 and 0x99 set CommResult, to 1 and 0.
            // Values 1, 0xFF and any unlisted value leave CommResult at -1, and an unlisted value
            // also leaves SearchResult empty.
            switch(bData[wPos + 12])
            {
                case 0:
                    SearchResult = "搜索成功";
                    CommResult = 1;
                    break;
                case 1:
                    SearchResult = "人工设定";
                    break;
                case 0x99:
                    SearchResult = "搜索不成功";
                    CommResult = 0;
                    break;
                case 0xff:
                    SearchResult = "删除";
                    break;
            }

            // Voltage is little-endian in bytes 28 and 29. Bytes 26 and 27 are not read.
            Volt = (int)bData[wPos + 15] + (int)bData[wPos + 16] * 256;

            // Current is the little-endian word in bytes 30 and 31 divided by 10 in floating
            // point. For example, 0x2C, 0x01 give 300 / 10 = 30.0.
            Current = (double)((int)bData[wPos + 17] + (int)bData[wPos + 18] * 256) / 10;
            
            return new MeterParameter(  bSuccess,
                                        PhaseType,
                                        DeviceNO,
                                        MeterAddress,
                                        SerialPort,
                                        ProtocolType,
                                        BandRate,
                                        CommResult,
                                        SearchResult,
                                        Volt,
                                        Current);
        }

        /// <summary>
        /// 电表结果值
        /// </summary>
        public class ReadDataValues
        {
            /// <summary>
            /// Takes the result text, the flag and twenty energy strings. They come in five groups
            /// (total, top, peak, flat, valley), and each group is ordered combined active,
            /// combined reactive, reverse active, reverse reactive. Swapping two string arguments
            /// still compiles, so call sites must keep this order.
            /// </summary>
            public ReadDataValues(
                string _strResult, 
                bool _bSuccess,
                string _strkWhTotal,
                string _strkvarhTotal,
                string _strRekWhTotal,
                string _strRekvarhTotal,
                string _strkWhTop,
                string _strkvarhTop,
                string _strRekWhTop,
                string _strRekvarhTop,
                string _strkWhPeak,
                string _strkvarhPeak,
                string _strRekWhPeak,
                string _strRekvarhPeak,
                string _strkWhFlat,
                string _strkvarhFlat,
                string _strRekWhFlat,
                string _strRekvarhFlat,
                string _strkWhValley,
                string _strkvarhValley,
                string _strRekWhValley,
                string _strRekvarhValley
                )
            {
                strResult = _strResult;
                bSuccess = _bSuccess;
                strkWhTotal = _strkWhTotal;
                strkvarhTotal = _strkvarhTotal;
                strRekWhTotal = _strRekWhTotal;
                strRekvarhTotal = _strRekvarhTotal;
                strkWhTop = _strkWhTop;
                strkvarhTop = _strkvarhTop;
                strRekWhTop = _strRekWhTop;
                strRekvarhTop = _strRekvarhTop;
                strkWhPeak = _strkWhPeak;
                strkvarhPeak = _strkvarhPeak;
                strRekWhPeak = _strRekWhPeak;
                strRekvarhPeak = _strRekvarhPeak;
                strkWhFlat = _strkWhFlat;
                strkvarhFlat = _strkvarhFlat;
                strRekWhFlat = _strRekWhFlat;
                strRekvarhFlat = _strRekvarhFlat;
                strkWhValley = _strkWhValley;
                strkvarhValley = _strkvarhValley;
                strRekWhValley = _strRekWhValley;
                strRekvarhValley = _strRekvarhValley;
            }

            /// <summary>
            /// The single constructor assigns every field. An empty energy string marks a value
            /// that the decoded reply did not carry.
            /// </summary>
            public string strResult;
            public bool bSuccess;
            public string strkWhTotal = "";
            public string strkvarhTotal = "";
            public string strRekWhTotal = "";
            public string strRekvarhTotal = "";
            public string strkWhTop = "";
            public string strkvarhTop = "";
            public string strRekWhTop = "";
            public string strRekvarhTop = "";
            public string strkWhPeak = "";
            public string strkvarhPeak = "";
            public string strRekWhPeak = "";
            public string strRekvarhPeak = "";
            public string strkWhFlat = "";
            public string strkvarhFlat = "";
            public string strRekWhFlat = "";
            public string strRekvarhFlat = "";
            public string strkWhValley = "";
            public string strkvarhValley = "";
            public string strRekWhValley = "";
            public string strRekvarhValley = "";

        }

        /// <summary>
        /// 电表实时数据读取参数
        /// </summary>
        /// <returns></returns>
        public ReadDataValues ExplainMeterReadData(byte[] bData)
        {
            //返回的读取的结果
            string strResult = "";

            //标志
            bool bSuccess = false;

            //组合有功总电能
            string strkWhTotal = "";
            //组合无功总电能
            string strkvarhTotal = "";
            //反向有功总电能
            string strRekWhTotal = "";
            //反向无功总电能
            string strRekvarhTotal = "";
            //组合有功尖电能
            string strkWhTop = "";
            //组合无功尖电能
            string strkvarhTop = "";
            //反向有功尖电能
            string strRekWhTop = "";
            //反向无功尖电能
            string strRekvarhTop = "";
            //组合有功峰电能
            string strkWhPeak = "";
            //组合无功峰电能
            string strkvarhPeak = "";
            //反向有功峰电能
            string strRekWhPeak = "";
            //反向无功峰电能
            string strRekvarhPeak = "";
            //组合有功平电能
            string strkWhFlat = "";
            //组合无功平电能
            string strkvarhFlat = "";
            //反向有功平电能
            string strRekWhFlat = "";
            //反向无功平电能
            string strRekvarhFlat = "";
            //组合有功谷电能
            string strkWhValley = "";
            //组合无功谷电能
            string strkvarhValley = "";
            //反向有功谷电能
            string strRekWhValley = "";
            //反向无功谷电能
            string strRekvarhValley = "";

            //判断是否是否认帧
            if (bData[4] != 0x08)
            {
                // Any reply whose byte 4 is not 0x08 is answered at once with the denial text,
                // false and all twenty values empty. Byte 9 is not examined in this method.
                strResult = "否认帧";
                bSuccess = false;
                return new ReadDataValues(strResult,bSuccess,
                    strkWhTotal,
                    strkvarhTotal,
                    strRekWhTotal,
                    strRekvarhTotal,
                    strkWhTop,
                    strkvarhTop,
                    strRekWhTop,
                    strRekvarhTop,
                    strkWhPeak,
                    strkvarhPeak,
                    strRekWhPeak,
                    strRekvarhPeak,
                    strkWhFlat,
                    strkvarhFlat,
                    strRekWhFlat,
                    strRekvarhFlat,
                    strkWhValley,
                    strkvarhValley,
                    strRekWhValley,
                    strRekvarhValley);
            }
            else
            {
                // An accepted reply gets resource entry 192 as its text and is marked successful
                // before the data length is checked.
                strResult = res.GetRes(192);
                bSuccess = true;  
            }


            //数据域长度
            int iDataLen = bData[14];

            //数据域
            if (iDataLen <= 0)
            {
                // Because the length comes from a byte, it can only fail this test by being 0. An
                // empty data field turns the result back into a denial with empty values.
                strResult = "否认帧";
                bSuccess = false;
                return new ReadDataValues(strResult, bSuccess,
                    strkWhTotal,
                    strkvarhTotal,
                    strRekWhTotal,
                    strRekvarhTotal,
                    strkWhTop,
                    strkvarhTop,
                    strRekWhTop,
                    strRekvarhTop,
                    strkWhPeak,
                    strkvarhPeak,
                    strRekWhPeak,
                    strRekvarhPeak,
                    strkWhFlat,
                    strkvarhFlat,
                    strRekWhFlat,
                    strRekvarhFlat,
                    strkWhValley,
                    strkvarhValley,
                    strRekWhValley,
                    strRekvarhValley);
            }

            // The data field is copied from byte 15 onward, so bData must hold at least 15 +
            // length bytes.
            byte[] bDataField = new byte[iDataLen];

            for (int i = 0; i < iDataLen; i++) bDataField[i] = bData[15 + i];

            // The identifier is the little-endian word at data-field offsets 10 and 11, with 0x33
            // subtracted from each byte first. For example, 0x43, 0xC3 give 0x10 + 0x90 * 256 =
            // 0x9010. The data field therefore needs at least 12 bytes.
            int bDataFromType = bDataField[10] - 0x33 + (bDataField[11] - 0x33) * 256;


            double dValue = 0;

            // In the identifier, high byte 0x90 selects active energy and 0x91 reactive. The next
            // nibble picks combined (1) or reverse (2), and the low nibble 0–4 picks total, top,
            // peak, flat or valley. A low nibble of F decodes all five at once.
            switch (bDataFromType)
            {
                //组合有功总电能
                case 0x9010:
                    // A single value is four bytes at offsets 12–15, each reduced by 0x33,
                    // combined as b15 * 65536 + b14 * 256 + b13 + b12 * 0.01. For example, 0x83,
                    // 0x34, 0x33, 0x33 give 0.80 + 1 = 1.8. These cases need a data field of at
                    // least 16 bytes.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    // ToString uses the current culture, so the decimal separator in the stored
                    // text depends on the machine.
                    strkWhTotal = dValue.ToString();
                    
                    break;
                case 0x9011:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkWhTop = dValue.ToString();
                    
                    break;
                case 0x9012:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkWhPeak = dValue.ToString();
                    
                    break;
                case 0x9013:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkWhFlat = dValue.ToString();
                    
                    break;
                case 0x9014:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                            + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkWhValley = dValue.ToString();
                    
                    break;
                //组合无功总电能
                case 0x9110:
                    // Same four-byte decoding at offsets 12–15; these cases fill the combined
                    // reactive fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhTotal = dValue.ToString();
                    
                    break;
                case 0x9111:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhTop = dValue.ToString();
                    
                    break;
                case 0x9112:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhPeak = dValue.ToString();
                    
                    break;
                case 0x9113:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhFlat = dValue.ToString();
                    
                    break;
                case 0x9114:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                            + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhValley = dValue.ToString();
                    
                    break;

                //反向有功总电能
                case 0x9020:
                    // Same four-byte decoding; these cases fill the reverse active fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhTotal = dValue.ToString();
                    
                    break;
                case 0x9021:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhTop = dValue.ToString();
                    
                    break;
                case 0x9022:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhPeak = dValue.ToString();
                    
                    break;
                case 0x9023:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhFlat = dValue.ToString();
                    
                    break;
                case 0x9024:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                            + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhValley = dValue.ToString();
                    
                    break;
                //反向无功总电能
                case 0x9120:
                    // Same four-byte decoding; these cases fill the reverse reactive fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhTotal = dValue.ToString();
                    
                    break;
                case 0x9121:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhTop = dValue.ToString();
                    
                    break;
                case 0x9122:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhPeak = dValue.ToString();
                    
                    break;
                case 0x9123:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhFlat = dValue.ToString();
                    
                    break;
                case 0x9124:
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                            + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhValley = dValue.ToString();
                    
                    break;
                //组合有功总、费率 电能
                case 0x901F:
                    // Block identifiers read five consecutive four-byte values: total at 12–15,
                    // top at 16–19, peak at 20–23, flat at 24–27 and valley at 28–31. Each uses
                    // the same decoding, so the data field must hold at least 32 bytes.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkWhTotal = dValue.ToString();
                    //费率
                    dValue = (bDataField[19] - 0x33) * 256 * 256 + (bDataField[18] - 0x33) * 256
                        + (bDataField[17] - 0x33) + (bDataField[16] - 0x33) * 0.01;
                    strkWhTop = dValue.ToString();
                    
                    dValue = (bDataField[23] - 0x33) * 256 * 256 + (bDataField[22] - 0x33) * 256
                        + (bDataField[21] - 0x33) + (bDataField[20] - 0x33) * 0.01;
                    strkWhPeak = dValue.ToString();

                    dValue = (bDataField[27] - 0x33) * 256 * 256 + (bDataField[26] - 0x33) * 256
                        + (bDataField[25] - 0x33) + (bDataField[24] - 0x33) * 0.01;
                    strkWhFlat = dValue.ToString();

                    dValue = (bDataField[31] - 0x33) * 256 * 256 + (bDataField[30] - 0x33) * 256
                            + (bDataField[29] - 0x33) + (bDataField[28] - 0x33) * 0.01;
                    strkWhValley = dValue.ToString();
                    break;
                //组合无功总 电能
                case 0x911F:
                    // Same five-value block layout, filling the combined reactive fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strkvarhTotal = dValue.ToString();
                    dValue = (bDataField[19] - 0x33) * 256 * 256 + (bDataField[18] - 0x33) * 256
                        + (bDataField[17] - 0x33) + (bDataField[16] - 0x33) * 0.01;
                    strkvarhTop = dValue.ToString();
                    
                    dValue = (bDataField[23] - 0x33) * 256 * 256 + (bDataField[22] - 0x33) * 256
                        + (bDataField[21] - 0x33) + (bDataField[20] - 0x33) * 0.01;
                    strkvarhPeak = dValue.ToString();

                    dValue = (bDataField[27] - 0x33) * 256 * 256 + (bDataField[26] - 0x33) * 256
                        + (bDataField[25] - 0x33) + (bDataField[24] - 0x33) * 0.01;
                    strkvarhFlat = dValue.ToString();

                    dValue = (bDataField[31] - 0x33) * 256 * 256 + (bDataField[30] - 0x33) * 256
                            + (bDataField[29] - 0x33) + (bDataField[28] - 0x33) * 0.01;
                    strkvarhValley = dValue.ToString();
                    break;
                //反向有功总、费率 电能
                case 0x902F:
                    // Same five-value block layout, filling the reverse active fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekWhTotal = dValue.ToString();
                    dValue = (bDataField[19] - 0x33) * 256 * 256 + (bDataField[18] - 0x33) * 256
                        + (bDataField[17] - 0x33) + (bDataField[16] - 0x33) * 0.01;
                    strRekWhTop = dValue.ToString();
                    
                    dValue = (bDataField[23] - 0x33) * 256 * 256 + (bDataField[22] - 0x33) * 256
                        + (bDataField[21] - 0x33) + (bDataField[20] - 0x33) * 0.01;
                    strRekWhPeak = dValue.ToString();

                    dValue = (bDataField[27] - 0x33) * 256 * 256 + (bDataField[26] - 0x33) * 256
                        + (bDataField[25] - 0x33) + (bDataField[24] - 0x33) * 0.01;
                    strRekWhFlat = dValue.ToString();

                    dValue = (bDataField[31] - 0x33) * 256 * 256 + (bDataField[30] - 0x33) * 256
                            + (bDataField[29] - 0x33) + (bDataField[28] - 0x33) * 0.01;
                    strRekWhValley = dValue.ToString();
                    break;
                //反向无功总 电能
                case 0x912F:
                    // Same five-value block layout, filling the reverse reactive fields.
                    dValue = (bDataField[15] - 0x33) * 256 * 256 + (bDataField[14] - 0x33) * 256
                        + (bDataField[13] - 0x33) + (bDataField[12] - 0x33) * 0.01;
                    strRekvarhTotal = dValue.ToString();
                    dValue = (bDataField[19] - 0x33) * 256 * 256 + (bDataField[18] - 0x33) * 256
                        + (bDataField[17] - 0x33) + (bDataField[16] - 0x33) * 0.01;
                    strRekvarhTop = dValue.ToString();
                    
                    dValue = (bDataField[23] - 0x33) * 256 * 256 + (bDataField[22] - 0x33) * 256
                        + (bDataField[21] - 0x33) + (bDataField[20] - 0x33) * 0.01;
                    strRekvarhPeak = dValue.ToString();

                    dValue = (bDataField[27] - 0x33) * 256 * 256 + (bDataField[26] - 0x33) * 256
                        + (bDataField[25] - 0x33) + (bDataField[24] - 0x33) * 0.01;
                    strRekvarhFlat = dValue.ToString();

                    dValue = (bDataField[31] - 0x33) * 256 * 256 + (bDataField[30] - 0x33) * 256
                            + (bDataField[29] - 0x33) + (bDataField[28] - 0x33) * 0.01;
                    strRekvarhValley = dValue.ToString();
                    break;
                // An unrecognised identifier leaves every value empty, while the result keeps its
                // success flag and resource text.
                default:
                    break;
            }
            // Only the field or fields chosen by the identifier are filled; all others stay empty
            // strings.
            return new ReadDataValues(strResult,bSuccess,
                    strkWhTotal,
                    strkvarhTotal,
                    strRekWhTotal,
                    strRekvarhTotal,
                    strkWhTop,
                    strkvarhTop,
                    strRekWhTop,
                    strRekvarhTop,
                    strkWhPeak,
                    strkvarhPeak,
                    strRekWhPeak,
                    strRekvarhPeak,
                    strkWhFlat,
                    strkvarhFlat,
                    strRekWhFlat,
                    strRekvarhFlat,
                    strkWhValley,
                    strkvarhValley,
                    strRekWhValley,
                    strRekvarhValley);
        }

    }
}
