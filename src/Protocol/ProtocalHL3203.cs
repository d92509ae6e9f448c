/*
 * Builds command frames for a concentrator as byte arrays; nothing is sent or parsed here and the
 * class holds no state. Each public method lays out a data unit, most starting with three command
 * bytes and several following them with a four-character code from the password argument and a
 * payload, then hands it to MakeFrame. MakeFrame adds the header, length, control byte, two
 * address bytes, type, VSQ and COT, and closes with an additive checksum and end byte.
 * TransmitCommond nests a meter-level frame from RadomReadData inside such a frame, after a port
 * number and a length.
 */
using System;
using CommClientClassLibrary;





namespace CommClientClassLibrary.Protocol
{
    public class ProtocalHL3203
    {
        /// <summary>
        /// Layout is 0x68, length, length, 0x68, control, two address bytes, type, VSQ, COT, data,
        /// checksum, 0x16, so the fixed overhead is 12 bytes.
        /// </summary>
        public Byte[] MakeFrame(Byte bControl, string _Address, Byte bDataType, byte bVsq, byte bCot, Byte[] bData )
        {
            int iLen = (bData == null) ? 12 : bData.Length + 12;
            Byte[] buf = new Byte[iLen];
            int i = 0;
            buf[i++] = 0x68;
            // The length counts control through the last data byte (iLen minus four leading and
            // two trailing bytes); with 3 data bytes iLen is 15 and this byte is 9. Values above
            // 255 wrap.
            buf[i++] = (byte)((iLen - 6) % 256);
            buf[i++] = (byte)((iLen - 6) % 256);
            buf[i++] = 0x68;
            buf[i++] = bControl;

            // _Address needs at least four characters; the first four are read as two hex bytes,
            // e.g. "1A2B" gives 0x1A then 0x2B.
            string m_Address = _Address.Substring(0, 4);
            buf[i++] = CommonClass.ConvertAscciiToByte(m_Address.Substring(0, 2));
            buf[i++] = CommonClass.ConvertAscciiToByte(m_Address.Substring(2, 2));
            
            buf[i++] = bDataType;
            buf[i++] = bVsq;//VSQ        
            buf[i++] = bCot;//COT
            if (bData != null)
            {
                for (int m = 0; m < bData.Length; m++) buf[i + m] = bData[m];
                i += bData.Length;
            }
            // The checksum sums from index 4, the control byte, up to the last data byte
            // inclusive, modulo 256.
            buf[i++] = CommonClass.CheckSum(buf, 4, i - 1); 
            buf[i++] = 0x16;
            return buf; 
        }

        //读集中器重要参数
        public Byte[] ReadConcenParameter(string _Address)
        {
            Byte[] bData = new Byte[3] { 0x10 , 0x10 , 0x00};
            return MakeFrame(0x6a, _Address, 0x01, 0x00 , 0x05, bData);
        }
        //读集中器某一参数
        public Byte[] ReadConcenParameter(string _Address , string strCommond)
        {
            // Null input or any length other than four after trimming returns null instead of a
            // frame.
            if (strCommond == null) return null;
            strCommond = strCommond.Trim();
            if (strCommond.Length != 4) return null;
            Byte[] bData = new Byte[3] ;
            // The four-character code is sent low pair first: "1234" becomes {0x34, 0x12, 0x00}.
            bData[0] = CommonClass.ConvertAscciiToByte(strCommond.Substring(2, 2));
            bData[1] = CommonClass.ConvertAscciiToByte(strCommond.Substring(0, 2));
            bData[2] = 0x00;
            return MakeFrame(0x6a, _Address, 0x01, 0x00, 0x05, bData);
        }

        //配置集中器重要参数
        public Byte[] WriteConcenParameter(string strConcenAddress ,string strPassword,byte[] bData)
        {
            int iCount = 0;
            // The data unit is three command bytes, four code bytes and the caller's payload, so
            // bData must not be null.
            byte[] buf = new byte[bData.Length + 7];
            buf[iCount++] = 0x10;
            buf[iCount++] = 0x10;
            buf[iCount++] = 0x00;
            // The code is trimmed, cut to four characters and right-padded with '0', e.g. "12"
            // becomes "1200"; each character is then stored as its character code. A null
            // strPassword throws NullReferenceException.
            strPassword = strPassword.Trim().Length > 4 ? strPassword.Trim().Substring(0, 4) : strPassword.Trim();
            int iNullLen = strPassword.Length;
            int iZeroCnt = 4 - iNullLen;
            int n = 0;
            for (; n < iZeroCnt; n++) strPassword += "0";
            char[] chPassword = strPassword.ToCharArray();
            buf[iCount++] = (byte)chPassword[0];
            buf[iCount++] = (byte)chPassword[1];
            buf[iCount++] = (byte)chPassword[2];
            buf[iCount++] = (byte)chPassword[3];

            for (n = 0; n < bData.Length; n++)
            {
                buf[iCount++] = bData[n];
            }
            return MakeFrame(0x63, strConcenAddress, 0x01, 0x00, 0x05, buf);

        }

        /// <summary>
        /// Sends the fixed data unit {0x80, 0x30, 0x00} with type 0x07 and COT 0x0b, the same pair
        /// WriteTime uses.
        /// </summary>
        public byte[] ReadTime(string strAddress , string strPassword)
        {
            byte[] buf = new byte[3];
            buf[0] = 0x80;
            buf[1] = 0x30;
            buf[2] = 0x00;
            return MakeFrame(0x6a, strAddress, 0x07, 0x00, 0x0b, buf);          
        }

        public byte[] WriteTime(string strAddress, string strPassword , DateTime dtTime)
        {
            int iCount = 0;
            // Three command bytes, four code bytes and seven time fields.
            byte[] buf = new byte[14];
            buf[iCount++] = 0x80;
            buf[iCount++] = 0x30;
            buf[iCount++] = 0x00;
            strPassword = strPassword.Trim().Length > 4 ? strPassword.Trim().Substring(0, 4) : strPassword.Trim();
            int iNullLen = strPassword.Length;
            int iZeroCnt = 4 - iNullLen;
            int n = 0;
            for (; n < iZeroCnt; n++) strPassword += "0";
            char[] chPassword = strPassword.ToCharArray();
            buf[iCount++] = (byte)chPassword[0];
            buf[iCount++] = (byte)chPassword[1];
            buf[iCount++] = (byte)chPassword[2];
            buf[iCount++] = (byte)chPassword[3];
            // Each field's decimal text is reread as hex so digits become nibbles: minute 45
            // becomes 0x45. The order is second, minute, hour, weekday, day, month, year.
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Second.ToString());
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Minute.ToString());
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Hour.ToString());
            string[] strWeek = new string[7] { "Sunday" , "Monday" , "Tuesday" , "Wednesday" , "Thursday" , "Friday" , "Saturday"};
            string strDayOfWeek = dtTime.DayOfWeek.ToString();
            int iDayOfWeek = 0;
            // Matching the DayOfWeek name against this list gives Sunday 0 through Saturday 6.
            for (n = 0; n < strWeek.Length; n++)
            {
                if (strDayOfWeek.Trim().ToLower() == strWeek[n].Trim().ToLower())
                {
                    iDayOfWeek = n;
                    break;
                }
            }
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(iDayOfWeek.ToString());//这里的星期是为0-6
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Day.ToString());
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Month.ToString());
            // Only the third and fourth digits of the four-digit year are sent, so the century is
            // dropped.
            buf[iCount++] = (byte)CommonClass.GetByteForm16HexChar(dtTime.Year.ToString().Substring(2, 2));
            
            return MakeFrame(0x63, strAddress, 0x07, 0x00, 0x0b, buf);
        }

        /// <summary>
        /// Same layout as WriteConcenParameter but with command bytes {0x30, 0x10, 0x00}, type 0x03
        /// and COT 0x0b.
        /// </summary>
        public byte[] WriteMeterParameter(string strAddress, string strPassword, byte[] bData)
        {
            int iCount = 0;
            byte[] buf = new byte[bData.Length + 7];
            buf[iCount++] = 0x30;
            buf[iCount++] = 0x10;
            buf[iCount++] = 0x00;
            strPassword = strPassword.Trim().Length > 4 ? strPassword.Trim().Substring(0, 4) : strPassword.Trim();
            int iNullLen = strPassword.Length;
            int iZeroCnt = 4 - iNullLen;
            int n = 0;
            for (; n < iZeroCnt; n++) strPassword += "0";
            char[] chPassword = strPassword.ToCharArray();
            buf[iCount++] = (byte)chPassword[0];
            buf[iCount++] = (byte)chPassword[1];
            buf[iCount++] = (byte)chPassword[2];
            buf[iCount++] = (byte)chPassword[3];
            for (n = 0; n < bData.Length; n++)
            {
                buf[iCount++] = bData[n];
            }
            return MakeFrame(0x63, strAddress, 0x03, 0x00, 0x0b, buf);
        }

        public byte[] SearchMeterParameter(string strAddress, string strPassword)
        {
            int iCount = 0;
            byte[] buf = new byte[11];
            buf[iCount++] = 0x52;
            buf[iCount++] = 0x20;
            buf[iCount++] = 0x00;
            strPassword = strPassword.Trim().Length > 4 ? strPassword.Trim().Substring(0, 4) : strPassword.Trim();
            int iNullLen = strPassword.Length;//获取输入的密码的位数
            int iZeroCnt = 4 - iNullLen;//补的位数
            int n = 0;
            for (; n < iZeroCnt; n++) strPassword += "0";//用0补的位数
            char[] chPassword = strPassword.ToCharArray();
            buf[iCount++] = (byte)chPassword[0];
            buf[iCount++] = (byte)chPassword[1];
            buf[iCount++] = (byte)chPassword[2];
            buf[iCount++] = (byte)chPassword[3];
            // Four fixed bytes follow the code, giving the 11-byte data unit.
            buf[iCount++] = 0x12;
            buf[iCount++] = 0x34;
            buf[iCount++] = 0x56;
            buf[iCount++] = 0x78;
            return MakeFrame(0x63, strAddress, 0x04, 0x00, 0x05, buf);
        }

        public byte[] ReadMeterParameter(string strAddress, string strPassword, int iPhaseType , int iMeterAddr)
        {
            int iCount = 0;
            byte[] buf = new byte[8];
            buf[iCount++] = 0x30;
            buf[iCount++] = 0x10;
            buf[iCount++] = 0x00;
            // One phase-type byte, then the meter address as two little-endian bytes written
            // twice; 300 gives 0x2C, 0x01, 0x2C, 0x01. Only 0 to 65535 fit exactly.
            buf[iCount++] = (byte)iPhaseType;
            buf[iCount++] = (byte)(iMeterAddr % 256);
            buf[iCount++] =  (byte)(iMeterAddr / 256);
            buf[iCount++] =  (byte)(iMeterAddr % 256);
            buf[iCount++] =  (byte)(iMeterAddr / 256 );
            return MakeFrame(0x6a, strAddress, 0x03, 0x00, 0x0b, buf );
        }

        public byte[] TransmitCommond(string strConcenAddress ,string strMeterAddress ,string strCommond , int iSerialPort)
        {
            byte[] bDataHead = new byte[3] {0x10 , 0x30, 0x00};
            // The inner meter frame from RadomReadData is always 14 bytes, so bData is 19 bytes
            // and the finished frame 31.
            byte[] bCommondBuf = RadomReadData(strMeterAddress, strCommond);
            byte[] bData = new byte[bDataHead.Length + bCommondBuf.Length + 2];
            int n = 0;
            for (; n < bDataHead.Length; n++) bData[n] = bDataHead[n];
            // Port number, then the inner frame length plus one (15), then the inner frame itself.
            bData[bDataHead.Length] = (byte)iSerialPort;
            bData[bDataHead.Length + 1] = (byte)(bCommondBuf.Length + 1);
            n = 0;
            for( ; n < bCommondBuf.Length ; n++ )bData[bDataHead.Length + 2 + n] = bCommondBuf[n];
            return MakeFrame(0x73, strConcenAddress, 0x06, 0x82, 0x05, bData);
        }


        public byte[] RadomReadData(string strAddress , string strCommond)
        {
            //按部颁协议中的规定，这边的控制域的对应值为0x11，因为控制域在后边发数据的过程中被隐形的加上0X10（60010部颁协议）
            byte[] buf = new byte[14];
            int n = 0;
            buf[n++] = 0x68;
            strAddress = strAddress.Trim();
            // The address keeps its first 12 characters and is left-padded with zeros, so "123456"
            // becomes "000000123456".
            if (strAddress.Length > 12) strAddress = strAddress.Substring(0, 12);
            int iNullLen = 12 - strAddress.Length;
            int i = 0;
            for( i = 0 ; i < iNullLen ; i++ )strAddress = "0" + strAddress;
            // Pairs are written from the right end, so that example yields 0x56, 0x34, 0x12, 0x00,
            // 0x00, 0x00.
            for (i = 0; i < 6; i++) buf[n++] = CommonClass.ConvertAscciiToByte(strAddress.Substring(10 - (i * 2) , 2));
            buf[n++] = 0x68;
            buf[n++] = 0x01;
            buf[n++] = 0x02;
            // strCommond needs at least four characters; its pairs go low pair first and each is
            // offset by 0x33, e.g. "9010" gives 0x43 then 0xC3, with sums over 255 wrapping in the
            // byte cast.
            buf[n++] = (byte)(CommonClass.GetByteForm16HexChar(strCommond.Substring(2,2) ) + 0x33);
            buf[n++] = (byte)(CommonClass.GetByteForm16HexChar(strCommond.Substring(0,2)) + 0x33);
            // Here n is 12, so the checksum covers every byte from the leading 0x68 through the
            // second command byte.
            buf[n++] = CommonClass.CheckSum(buf , n);
            buf[n++] = 0x16;
            return buf;
 
 
        }

    }
}
