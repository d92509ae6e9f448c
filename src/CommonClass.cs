/*
 * Static helpers for a serial and collector link turn hex text into bytes and back, compute
 * additive and XOR checksums, slice byte arrays, build string-typed DataTables, and decode
 * readings whose bytes arrive as ASCII hex characters. The 62056 decoders all follow one path:
 * each received byte becomes a character, MakeStringToBytes62056 packs pairs of hex characters
 * into a four-byte buffer in reading order, and BitConverter or bit masks turn that buffer into a
 * number or a time string. Hex parsing in the packers relies on ConvertHex, whose table holds only
 * digits and uppercase A to F. No state is shared between calls.
 */
using System;

using System.Text;
using System.Data;

namespace CommClientClassLibrary
{   
    /// <summary>
    /// 通讯的常用类,在和串口通讯&与采集器通讯过程中所经常用到的转换类
    /// </summary> 
    public class CommonClass
    {
        //此处用于进行16进制转换
        public static Byte ConvertAscciiToByte(String strAsccii)
        {
            // Trimming happens first, so only one or two non-blank characters are accepted; any
            // other length yields 0x00 rather than an error.
            strAsccii = strAsccii.Trim();
            if (strAsccii.Length > 2 || strAsccii.Length < 1) return 0x00;
            // A single digit is read as the low nibble, so "7" gives 0x07.
            if (strAsccii.Length == 1) strAsccii = "0" + strAsccii;
            Byte buf = 0;
            int len = strAsccii.Length;
            // The high digit times 16 plus the low digit, e.g. "1A" gives 1*16+10 = 26; a
            // character that is not a hex digit makes Convert.ToInt32 throw FormatException.
            buf += (byte)((Convert.ToInt32(strAsccii.Substring(0, 1), 16)) * 16 + (Convert.ToInt32(strAsccii.Substring(1,1), 16)));
            return buf;
        }

        /// <summary>
        /// Reads up to two hex characters as a number; WriteTime feeds it decimal text so that each
        /// decimal digit becomes a nibble, e.g. "59" gives 0x59 and "7" gives 0x07.
        /// </summary>
        public static int GetByteForm16HexChar(string strHexChar)
        {
            // Null or empty input returns 0xFF instead of throwing.
            if (strHexChar == null) return 0xFF;
            if( strHexChar.Length <= 0) return 0xFF;
            // Characters past the first two are dropped, e.g. "123" is read as "12".
            if (strHexChar.Length > 2) strHexChar = strHexChar.Substring(0, 2);
            else if (strHexChar.Length == 1) strHexChar = "0" + strHexChar;
            int iRntVal = 0;
            int len = strHexChar.Length;
            for (int i = 0; i < len; i++)
            {
                string strDeal = strHexChar.Substring(i, 1).ToUpper();
                int iDeal = 0;
                switch (strDeal)
                {
                    case "A":
                        iDeal = 0x0A;
                        break;
                    case "B":
                        iDeal = 0x0B;
                        break;
                    case "C":
                        iDeal = 0x0C;
                        break;
                    case "D":
                        iDeal = 0x0D;
                        break;
                    case "E":
                        iDeal = 0x0E;
                        break;
                    case "F":
                        iDeal = 0x0F;
                        break;
                    default:
                        // Any character other than A to F (after upper-casing) goes to int.Parse,
                        // which accepts a single decimal digit and throws FormatException on
                        // anything else, such as "G".
                        iDeal = int.Parse(strDeal);
                        break;
                }
                // Scales the digit by 16 raised to its distance from the right end: for "3C" the 3
                // becomes 48 and the C stays 12, totalling 60.
                for (int m = 0; m < len - i - 1; m++) iDeal *= 16;
                iRntVal += iDeal;
            }
            return iRntVal;
        }

        //得到char型数据
        public static int GetCharFromByte(byte[] bData, int nLen, char[] cData)
        {
            // Both arrays must hold at least nLen elements; each byte becomes the char with the
            // same code.
            for (int i = 0; i < nLen; i++)
            {
                cData[i] = (char)bData[i];
            }
            return nLen;
        }

        //获得字节码
        public static int GetByteFromString(string strMsg, byte[] bData)
        {
            int nLen = strMsg.Length;
            char[] cStr = strMsg.ToCharArray();
            for (int i = 0; i < nLen; i++)
            {
                // The cast keeps only the low 8 bits of each char in the default unchecked
                // context; bData must be at least as long as strMsg.
                bData[i] = (byte)cStr[i];
            }
            return nLen;
        }

        //将Byte 转换成字符串
        public static string GetStringFromByte(byte bData)
        {
            int b = bData;
            // Upper nibble; a byte is below 256, so this is 0 to 15 and the result is always two
            // characters, e.g. 0x3C gives "3C".
            int i = b / 16;
            string s1 = i.ToString();
            if (i >= 10)
            {
                switch (i)
                {
                    case 10:
                        s1 = "A";
                        break;
                    case 11:
                        s1 = "B";
                        break;
                    case 12:
                        s1 = "C";
                        break;
                    case 13:
                        s1 = "D";
                        break;
                    case 14:
                        s1 = "E";
                        break;
                    case 15:
                        s1 = "F";
                        break;
                }
            }

            i = b % 16;
            string s2 = i.ToString();
            if (i >= 10)
            {
                switch (i)
                {
                    case 10:
                        s2 = "A";
                        break;
                    case 11:
                        s2 = "B";
                        break;
                    case 12:
                        s2 = "C";
                        break;
                    case 13:
                        s2 = "D";
                        break;
                    case 14:
                        s2 = "E";
                        break;
                    case 15:
                        s2 = "F";
                        break;
                }
            }
            return s1 + s2;
        }

        //获得字符串
        public static string GetStringFromBytes(byte[] bData, int nLen)
        {
            string s = "";
            for (int i = 0; i < nLen; i++)
            {
                // A newline goes before bytes 0, 16, 32 and so on, so non-empty output starts with
                // a line break: {0x01, 0xAB} gives "\n 01 AB".
                if (i % 16 == 0) s += "\n";
                s += " " + GetStringFromByte(bData[i]);
            }
            return s;
        }

        //校验
        public static Byte CheckSum(Byte[] buf, int nLen)
        {
            Byte b = 0;
            for (int i = 0; i < nLen; i++)
            {
                // Byte addition wraps, so the result is the sum modulo 256, e.g. 0xF0 + 0x20 gives
                // 0x10; nLen 0 gives 0.
                b += buf[i];
            }
            return b;
        }
        //校验
        public static Byte CheckSum(Byte[] buf, int iStartIndex, int iEndIndex)
        {
            Byte b = 0;
            // Both indexes are inclusive; MakeFrame relies on this to sum from the control byte
            // through the last data byte.
            for (int i = iStartIndex; i <= iEndIndex; i++)
            {
                b += buf[i];
            }
            return b;
        }



        /// <summary>
        /// Packs up to 12 hex characters into six bytes in reverse pair order, the rightmost pair
        /// landing in byte 0; unfilled high bytes stay 0.
        /// </summary>
        static public Byte[] MakeStringToBytes(string METER)
        {
            if (METER == null) return null;
            
            string strDeal = METER.Trim();
            Byte[] bCode = new Byte[6];
            //strDeal代表处理的字符串 将字符串处理成数组 倒序排列
            //对偶数字对位数为奇数字符串处理
            int iGroup = 0;
            // Longer input returns null, as does a null argument above.
            if (strDeal.Length > 12) return null;
            if (strDeal.Length % 2 == 0)
            {
                // Even length: e.g. "123456" starts at byte 2 and yields {0x56, 0x34, 0x12, 0, 0,
                // 0}.
                iGroup = strDeal.Length / 2 - 1;
                for (int i = 0; i < strDeal.Length; iGroup--, i += 2)
                {
                    // ConvertHex returns 48 plus the digit value, so subtracting 48 recovers it.
                    int j = (ConvertHex(strDeal[i].ToString()) - 48) * 16 + ConvertHex(strDeal[i + 1].ToString()) - 48;
                    bCode[iGroup] = Convert.ToByte(j);
                }
            }
            //对奇偶数字对为偶数字符串进行处理
            else
            {
                // Odd length: pairs fill downward and the last lone character becomes byte 0 on
                // its own, e.g. "12345" gives {0x05, 0x34, 0x12, 0, 0, 0}.
                iGroup = strDeal.Length / 2;
                for (int i = 0; i < strDeal.Length - 1; iGroup--, i += 2)
                {
                    int j = (ConvertHex(strDeal[i].ToString()) - 48) * 16 + ConvertHex(strDeal[i + 1].ToString()) - 48;
                    bCode[iGroup] = Convert.ToByte(j);
                }
                bCode[iGroup] = Convert.ToByte(ConvertHex(strDeal[strDeal.Length - 1].ToString()) - 48);
            }

            return bCode;
        }

        /// <summary>
        /// Maps one of "0" to "9" or uppercase "A" to "F" to 48 plus its value, e.g. "A" gives 58.
        /// </summary>
        static public int ConvertHex(string c)
        {

            string[,] strList = new string[2, 16]{
				    {"0","1","2","3","4","5","6","7","8","9","A","B","C","D", "E","F"},
				    {"48","49","50","51","52","53","54","55","56","57","58","59","60","61","62","63"}};

            int i;
            for (i = 0; i < 16; i++)
            {
                // Any other string, lowercase hex included, leaves i at 16 after the loop, and the
                // lookup below then throws IndexOutOfRangeException.
                if (c == strList[0, i])
                {
                    break;
                }
            }
            return Convert.ToInt32(strList[1, i]);
        }

        /// <summary>
        /// 生成不重复的列名
        /// </summary>
        /// <param name="strTableName">表名称</param>
        /// <param name="strColName">初始列名,只用于构造</param>
        /// <param name="nLen">列数</param>
        /// <returns>返回表对象</returns>
        public static DataTable MakeNamesTable(string strTableName, string[] strColName, int nLen)
        {
            DataTable myTable = new DataTable(strTableName);
            // Creates nLen string columns named verbatim from strColName, which needs at least
            // nLen entries; a repeated name makes Columns.Add throw DuplicateNameException, and
            // nLen 0 returns a table with no columns.
            for (int i = 0; i < nLen; i++)
            {
                DataColumn myColumn = new DataColumn();
                myColumn.DataType = System.Type.GetType("System.String");
                myColumn.ColumnName = strColName[i];
                myTable.Columns.Add(myColumn);
            }
           
            return myTable;

        }
        /// <summary>
        /// 62056 中当前能量数据的转换
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static float CurrentEnergyByteConvert62056(Byte[] Data)
        {
            // Received bytes are ASCII hex text; they become characters again, are packed into
            // four bytes in reading order and read as a float in the machine's byte order. On a
            // little-endian host "0000803F" gives 1.0.
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < Data.Length; i++)
            {
                str.Append((Char)Data[i]);
            }
            // An odd-length string leaves all four bytes zero, giving 0.0; more than eight
            // characters returns null and ToSingle then throws ArgumentNullException.
            Byte[] Temp = MakeStringToBytes62056(str.ToString());
            return BitConverter.ToSingle(Temp, 0);
        }

       /// <summary>
        /// //异或校验算法
       /// </summary>
       /// <param name="buf"></param>
       /// <returns></returns>
       public static byte CheckXor(byte[] buf)
        {
            byte b = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                // XOR of every byte; an empty array gives 0.
                b ^= buf[i];
            }
            return b;
        }

        /// <summary>
        /// 得到字节数组中的部分字节
        /// </summary>
        /// <param name="data"></param>
        /// <param name="StartIndex"></param>
        /// <param name="Length"></param>
        /// <returns></returns>
       public static  byte[] GetSubBytes(byte [] data,int StartIndex,int Length)
       {
           byte[] Temp = new byte [Length];
           // Copies Length bytes starting at StartIndex; reading past the end of data throws
           // IndexOutOfRangeException.
           for (int i = StartIndex,j=0; j < Length; i++,j++)
           {
               Temp[j] = data[i];
           }
           return Temp;
       }
        
        /// <summary>
       /// 大表的字符转化成字节码
        /// </summary>
        /// <param name="METER"></param>
        /// <returns></returns>   
        static public Byte[] MakeStringToBytes62056(string METER)
        {
            // Packs up to eight hex characters into four bytes in reading order, e.g. "12345678"
            // gives {0x12, 0x34, 0x56, 0x78}.
            if (METER == null) return null;
            string strDeal = METER.Trim();
            Byte[] bCode = new Byte[4];
            //strDeal代表处理的字符串 将字符串处理成数组 倒序排列
            //对偶数字对位数为奇数字符串处理
            int iGroup = 0;
            if (strDeal.Length > 8) return null;
            // Only even lengths are packed; an odd length returns four zero bytes, and a shorter
            // even string leaves its trailing bytes zero, e.g. "1234" gives {0x12, 0x34, 0, 0}.
            if (strDeal.Length % 2 == 0) //只有8位电流能量时候才会调用该函数
            {
                iGroup = 0;
                for (int i = 0; i < strDeal.Length; iGroup++, i += 2)
                {
                    int j = (ConvertHex(strDeal[i].ToString()) - 48) * 16 + ConvertHex(strDeal[i + 1].ToString()) - 48;
                    bCode[iGroup] = Convert.ToByte(j);
                }
            }           
            return bCode;
        }

        /// <summary>
        /// 62056 RD7模式 中ENERGY一个浮点数的表示
        /// </summary>
        /// <param name="Energy"></param> ，
        /// <returns></returns>
        public static double EnergyByteConvert62056(Byte[] Energy)
        {          
            // Same packing as the float helper, but the four bytes are read as an Int32 and scaled
            // by 0.0001: on a little-endian host "10270000" gives 0x2710 = 10000, so 1.0.
            StringBuilder str = new StringBuilder();           

            for (int i = 0; i < Energy.Length; i++)
            {
                str.Append((Char)Energy[i]);
            }
           
            Byte [] Temp= MakeStringToBytes62056(str.ToString());           
            return (BitConverter.ToInt32(Temp, 0) * (Double)0.0001);

        }

        /// <summary>
        /// 62056 RD7模式中 最大需量的表示
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static double MaxReqandDataConvert62056(Byte[] Data)
        {
            StringBuilder str = new StringBuilder();

            for (int i = 0; i < Data.Length; i++)
            {
                str.Append((Char)Data[i]);
            }

            Byte[] Temp = MakeStringToBytes62056(str.ToString());
            // Read as a float, then multiplied by 0.0001 and by 4.
            return (BitConverter.ToSingle(Temp, 0) * (Double)0.0001 *4);
        }
        
        /// <summary>
        /// 62056 STX数据转化为时间格式
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns> 
        public static string MaxReqandTimeConvert62056(Byte[] Data)
        {

            StringBuilder str = new StringBuilder();

            for (int i = 0; i < Data.Length; i++)
            {
                str.Append((Char)Data[i]);
            }

            Byte[] Temp = MakeStringToBytes62056(str.ToString());
            Byte TempChild;
            int year;
            int month;
            int day;
            int hour;
            int min;

            // The four bytes hold packed bit fields: year is the top 12 bits, then month 4, day 6,
            // hour 4 and minute 6. E.g. {0x01, 0x23, 0x45, 0x67} yields year 18, month 3, day 17,
            // hour 5, minute 39.
            TempChild = Temp[0];
            TempChild &= 0xF0;
            // High nibble of byte 0 times 256, plus its low nibble times 16, plus the high nibble
            // of byte 1, which equals (Temp[0] << 4) | (Temp[1] >> 4).
            year = (TempChild >> 4) * 16 * 16;

            TempChild = Temp[0];
            TempChild &= 0x0F;
            year += TempChild << 4;

            TempChild = Temp[1];
            TempChild &= 0xF0;
            year += TempChild >> 4;

            TempChild = Temp[1];
            TempChild &= 0x0F;
            month = TempChild;

            TempChild = Temp[2];
            TempChild &= 0xFC;
            day = TempChild >> 2;

            TempChild = Temp[2];
            TempChild &= 0x03;
            // The two low bits of byte 2 become the hour's upper bits and the two top bits of byte
            // 3 its lower bits.
            TempChild <<= 2;
            TempChild += (byte)((Temp[3] & 0xC0) >> 6);
            hour = TempChild;

            TempChild = Temp[3];
            TempChild &= 0x3F;
            min = TempChild;

            // Fields are not zero-padded, so the example above prints "18-3-17 5:39".
            return (year + "-" + month + "-" + day + " " + hour + ":" + min);
        }
    }
    
}
