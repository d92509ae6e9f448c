/*
 * Decodes reply frames from an HL3202 terminal into result objects and message text, inside a
 * client that passes its IP address and port to BaseClient. Most read replies are parsed in one of
 * two ways: fixed offsets from byte 21 (communication, alarm, time and power values), or a walk
 * from byte 19 over two-byte little-endian data-unit identifiers with fixed-width values that
 * stops at a 0x16 marker. The command-typed meter reader instead slices 8-byte values out of a
 * payload that starts at byte 14. Most read parsers first test bit 0x40 of byte 8 to pick a
 * status, and download replies share one scheme in which per-unit error codes become text through
 * GetErrorMessage. All user text comes from LanguageResource by numeric ID, the methods change no
 * fields so they need no call order, and the nested classes only carry results.
 */
using System;
using System.Net.Sockets;

namespace CommClientClassLibrary
{
	/// <summary>
	/// Each Explain method takes one received frame as a byte array and returns a typed result or
	/// message text. The methods read only the frame, res and fixed offsets, so the same frame can
	/// be parsed repeatedly and in any order.
	/// </summary>
	public class HL3202Client:BaseClient
	{
		//通讯协议
		public CommClientClassLibrary.Protocol.ProtocolHL3202  prototolHL3202=null;
        /// <summary>
        /// Built in the constructor from strConcenID; prototolHL3202 is built beside it with no
        /// arguments.
        /// </summary>
        public CommClientClassLibrary.Protocol.ProtocolHL prototol=null;

		/// <summary>
		/// Set once by the constructor and not changed by any method here.
		/// </summary>
		public string           strConcenID="";

		/// <summary>
		/// Source of every status and error message this class returns; texts are looked up by
		/// numeric ID through GetRes, and the parsers only choose or join them.
		/// </summary>
		LanguageResource        res=null;

		/// <summary>
		/// Address and port go to BaseClient; the concentrator ID and resource object are kept for
		/// this class.
		/// </summary>
		public HL3202Client(string _strConcenID,string _strIP,int _iPort,LanguageResource _res):base(_strIP,_iPort)
		{
			strConcenID=_strConcenID;
			res=_res;
            // strConcenID is assigned two lines above first, so ProtocolHL is constructed with the
            // caller's ID; moving this line above that assignment would hand it the empty default.
            prototol = new CommClientClassLibrary.Protocol.ProtocolHL(strConcenID);
			prototolHL3202=new CommClientClassLibrary.Protocol.ProtocolHL3202();
		}

		#region HL3202终端通讯参数

		/// <summary>
		/// 解析通讯参数内容
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public CommunicationParameter ExplainCommReadParameter(byte[] bData)
		{
            // Reads a fixed layout starting at offset 21: three 11-byte channel entries, an 8-byte
            // SMS field at 54, a gateway entry at 64, a 16-byte APN at 74, the city code at 92 and
            // the concentrator address at 96. No length or content check is made, so bData must
            // reach offset 97, the last byte read, or the indexing throws
            // IndexOutOfRangeException.
            int index = 21;

            //终端IP地址1
            int iPort = bData[index] + bData[index + 1] * 256; 
            // The port above is little-endian, low byte first: bytes 0x90 and 0x1F give 144 +
            // 31*256 = 8080. The four address bytes at +2..+5 enter the string in the order +5,
            // +4, +3, +2, so the last byte on the wire becomes the first dotted part.
            string strIP = bData[index + 5].ToString() + "." + bData[index + 4].ToString() + "." + bData[index + 3].ToString() + "." + bData[index + 2].ToString();
            // Channel type is the single byte at +8; bytes +6, +7, +9 and +10 of the 11-byte entry
            // are not read.
            int iChannelType = bData[index + 8];

            //终端IP地址2
            index += 11;
            // Second entry begins 11 bytes on, at offset 32, with the same port, address and type
            // layout.
            int iPort1 = bData[index] + bData[index + 1] * 256; 
            string strIP1 = bData[index + 5].ToString() + "." + bData[index + 4].ToString() + "." + bData[index + 3].ToString() + "." + bData[index + 2].ToString();
            int iChannelType1 = bData[index + 8];

            //终端IP地址3
            index += 11;
            // Third entry, offset 43, same layout again.
            int iPort2 = bData[index] + bData[index + 1] * 256; 
            string strIP2 = bData[index + 5].ToString() + "." + bData[index + 4].ToString() + "." + bData[index + 3].ToString() + "." + bData[index + 2].ToString();
            int iChannelType2 = bData[index + 8];
            
            //短信中心号码
            index += 11;
            // The 8 SMS bytes at 54..61 are read from the last back to the first, so their order
            // in the text is the reverse of the wire order; a byte equal to 0xAA contributes no
            // characters wherever it sits.
            string strSMSCenter = "";
            for (int i = index + 7; i >= index; i--)
            {
                if (bData[i] == 0xAA)
                    strSMSCenter +="";
                else
                    strSMSCenter += CommonClass.GetStringFromByte(bData[i]);
            }

            //网关IP地址
            index += 10;
            // Index moves by 10 after the 8-byte SMS field, so two bytes are skipped; the gateway
            // at offset 64 uses the channel entries' little-endian port and reversed address
            // layout but has no type byte.
            int iGatePort = bData[index] + bData[index + 1] * 256; 
            string strGateIP = bData[index + 5].ToString() + "." + bData[index + 4].ToString() + "." + bData[index + 3].ToString() + "." + bData[index + 2].ToString();

            //终端APN
            index += 10;
            // The 16 APN bytes at 74..89 are also read backwards, but each byte other than 0xAA is
            // cast straight to a char, one character per byte, instead of going through
            // GetStringFromByte as the SMS field does. An 0xAA byte adds nothing to either string.
            string strAPN = "";
            for (int i = index + 15; i >= index; i--)
            {
                if (bData[i] == 0xAA)
                    strSMSCenter += "";
                else
                {
                    char c = (char)bData[i];
                    strAPN += c;
                }
            }
            
            //区号及集中器地址
            index += 18;
            // City code at offset 92 keeps wire order, the first byte's text first, while the
            // concentrator address at 96 swaps its two bytes so the text of the byte at 97 leads.
            string strCityCode = CommonClass.GetStringFromByte(bData[index]) + CommonClass.GetStringFromByte(bData[index + 1]);
            index += 4;
            string strConcenAddress = CommonClass.GetStringFromByte(bData[index + 1]) + CommonClass.GetStringFromByte(bData[index]);

            // Every decoded value is copied into the result unchanged; nothing here is
            // range-checked or normalised.
            return new CommunicationParameter(iChannelType, strIP, iPort, iChannelType1, strIP1, iPort1, iChannelType2, strIP2, iPort2, strSMSCenter, strGateIP, iGatePort, strAPN, strCityCode, strConcenAddress);
		}

		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainCommDownLoadParameter(byte[] bData)
		{
			// Turns the terminal's reply to a parameter download into message text. The record
			// count is little-endian at bytes 9 and 10; a count of exactly 1 takes the single-code
			// path, and any other count, including 0, walks 3-byte entries from byte 12, each a
			// two-byte data-unit identifier followed by one error code.
			string strReturn="";

			// Frames shorter than 11 bytes cannot hold the count, so message 188 is returned
			// before any indexing.
			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			// Example: bytes 0x03 and 0x00 give 3 + 0*256 = 3 records, which takes the multi-entry
			// path.
			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				// The single code is translated directly, so code 0x00 returns an empty string
				// here rather than message 189.
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				// The walk stops when the second byte of an entry, the identifier's high byte, is
				// 0x16; the frame needs that marker where the next identifier would start so the
				// scan ends before the reads at iIndex+1 and iIndex+2 pass the end of the array.
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

					int iPropery=bData[iIndex]+bData[iIndex + 1]*256;	//数据单元标识
					string strErrMsg="";
					// Only nonzero codes produce text, so entries with code 0x00 are passed over
					// and each failing entry adds message 190, its error text and "\n\r". Example:
					// codes 0x00, 0x02, 0x00 yield one line made of messages 190 and 194.
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);
                    if (strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				// When no entry produced text, message 189 is returned in place of an empty
				// string, so the multi-entry path never returns "".
				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}

		#endregion

		#region HL3202终端电表参数

		/// <summary>
		/// 解析电表参数内容
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public MeterParameter ExplainMeterReadParameter(int iSerial,byte[] bData)
		{
			//电能表数据单元
			int index=8;
			// Only bit 0x40 of byte 8 decides the status text: set gives message 191, clear gives
			// 192. Parsing goes on either way, so the data units of a flagged frame are still read
			// and returned.
			int iEight=(int)bData[index];
			iEight=iEight&0x40;		//只取第7位
			string strResult="";
			if(iEight >= 0x40)
			{
				strResult=res.GetRes(191);
			}
			else
			{
				strResult=res.GetRes(192);
			}

            index = 11;
			//配置序号
			int iMetercountIndex=int.Parse(bData[index].ToString()); //个数,每位对应一块配置了的表计，第7位为第一块表，第6位为第二块表，依次类推
			// For serial 0 a raw value of 1 becomes 0 and other values pass unchanged; for serial
			// n the value is halved n times with integer division, a right shift by n. Example:
			// 0xC0 (192) with iSerial 2 becomes 96, then 48.
			if(iSerial == 0)
			{
				iMetercountIndex=(iMetercountIndex==1)?0:iMetercountIndex;
			}
			else
			{
				for (int i = 0; i < iSerial; i++)
				{
					iMetercountIndex=(int)iMetercountIndex/2;
				}
			}

            // Data units start at offset 19 (11 + 8).
            index += 8;

			//初始化变量
			int iEnable=0;
			// Defaults returned for any unit the frame omits: iAttribute and iConnectMode start at
			// 1, all other values at 0 or "". These defaults, not the MeterParameter field
			// initializers, are what callers see, because its constructor overwrites every field.
			int iAttribute=1;
			string strAddress="";
			int iProtocol=0;
			int iSerialPort=0;
			int iBoundRate=0;
			int iConnectMode=1;
			int iCt=0;
			int iPt=0;
			int iRatingVolt=0;
			float fRatingCurrent=0;
			float fDeclareCapacity=0;
			float fCapacity=0;
			float fUnbalanceCurrentLimit=0;
			float fUnbalanceCurrentRestoreLimit=0;
			float fEligibilityCurrentMaxValue=0;
			float fEligibilityCurrentMinValue=0;
			float fCurrentOutloadRate=0;
			float fkvarOutRedeemFactor=0;
			float fkvarOutRedeemRestoreFactor=0;
			float fkvarOweRedeemFactor=0;
			float fkvarOweRedeemRestoreFactor=0;

			// Each unit is a two-byte little-endian identifier followed by a value whose width the
			// matching case knows, and that case moves index past both. No identifier handled here
			// has 0x16 as its high byte, so the end marker cannot be mistaken for a known unit.
			while(index < bData.Length)
			{
				//结束了
				if(bData[index+1]==0x16)
				{
					break;
				}

				int iPropery=bData[index]+bData[index + 1]*256;	//数据单元标识
				switch (iPropery)
				{
					case 0x8900:
						// Units with a one-byte value advance 3 bytes, two-byte values advance 4
						// and the address advances 8.
						iEnable=bData[index+2];
						index+=2+1;
						break;
                    case 0x8901:
						iAttribute=bData[index+2];
						index+=2+1;
						break;
                    case 0x8902:
                        // The six address bytes at +2..+7 are each prepended, so the text of the
                        // byte at +7 comes first and that of +2 last.
                        for (int i = index + 2; i < index + 8; i++)
                        {
                            strAddress = CommonClass.GetStringFromByte(bData[i]) + strAddress;
                        }
						index+=8;
						break;
                    case 0x8903:
                        // Protocol and serial port are the text of one byte passed to int.Parse;
                        // if that text is not an integer, int.Parse throws FormatException and the
                        // whole parse is abandoned.
                        iProtocol=int.Parse(CommonClass.GetStringFromByte(bData[index+2]));
						index+=2+1;
						break;
                    case 0x8904:
                        iSerialPort=int.Parse(CommonClass.GetStringFromByte(bData[index + 2]));
						index += 2 + 1;
						break;
                    case 0x8905:
                        // Baud rate is the raw byte times 300: a byte of 8 gives 2400 and 32 gives
                        // 9600.
                        iBoundRate=bData[index+2]*300;
						index+=2+1;
						break;
                    case 0x8910:
						iConnectMode=bData[index+2];
						index+=2+1;
						break;
                    case 0x8911:
                        // Two-byte integers put the high byte's text first: if +2 and +3 read as
                        // "34" and "12", the CT becomes int.Parse("1234") = 1234. PT and rated
                        // voltage follow the same rule.
                        iCt = int.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8912:
                        iPt = int.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8913:
                        iRatingVolt = int.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8914:
                        // Two-digit fractions: byte +3 is the whole part and +2 the fraction, so
                        // "12" and "34" give 12.34. float.Parse follows the current culture, so
                        // the '.' built into these strings expects a culture whose decimal
                        // separator is a dot.
                        fRatingCurrent = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8915:
                        fDeclareCapacity = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8916:
                        fCapacity = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8921:
                        fUnbalanceCurrentLimit = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8922:
                        fUnbalanceCurrentRestoreLimit = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
					case 0x8923:
                        string strValue1_23 = CommonClass.GetStringFromByte(bData[index + 2]);
                        // The point sits one digit further right here: the text of +3, the first
                        // character of +2's text, a point, then its second character. "12" and
                        // "34" give "123.4"; +2's text needs at least two characters or Substring
                        // throws.
                        fEligibilityCurrentMaxValue = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + strValue1_23.Substring(0, 1) + "." + strValue1_23.Substring(1, 1));
						index+=2+2;
						break;
					case 0x8924:
                        string strValue1_24 = CommonClass.GetStringFromByte(bData[index + 2]);
                        fEligibilityCurrentMinValue = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + strValue1_24.Substring(0, 1) + "." + strValue1_24.Substring(1, 1));
						index+=2+2;
						break;
                    case 0x8925:
                        fCurrentOutloadRate = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8926:
                        // Factor units hold one byte read as a fraction below 1: text "85" becomes
                        // 0.85, and the unit spans 3 bytes.
                        fkvarOutRedeemFactor = float.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+1;
						break;
                    case 0x8927:
                        fkvarOutRedeemRestoreFactor = float.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+1;
						break;
                    case 0x8928:
                        fkvarOweRedeemFactor = float.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+1;
						break;
                    case 0x8929:
                        fkvarOweRedeemRestoreFactor = float.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+1;
						break;
					default:
						// An unknown identifier moves the scan by one byte only, so the bytes of
						// an unrecognised unit are themselves tried as identifiers until a known
						// one or the marker turns up.
						index++;
						break;
				}
			}
			// iMetercountIndex is passed on as the shifted bit-map value, not as a count or a
			// position.
			return new MeterParameter(iSerial,iMetercountIndex,iEnable,iAttribute,strAddress,iProtocol,iSerialPort,iBoundRate,iConnectMode,iCt,iPt,iRatingVolt,fRatingCurrent,fDeclareCapacity,fCapacity,fUnbalanceCurrentLimit,fUnbalanceCurrentRestoreLimit,fEligibilityCurrentMaxValue,fEligibilityCurrentMinValue,fCurrentOutloadRate,fkvarOutRedeemFactor,fkvarOutRedeemRestoreFactor,fkvarOweRedeemFactor,fkvarOweRedeemRestoreFactor,strResult);
		}


		/// <summary>
		/// 解析电表参数内容
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public MeterParameter_Tai ExplainMeterReadParameter_Tai(int iSerial,byte[] bData)
		{
			//电能表数据单元
			int index=8;
			// Same status bit, bit-map shift and unit walk as ExplainMeterReadParameter, but with
			// another unit set: no CT, PT, capacity, eligibility or factor units, and instead
			// serial-format bytes, a user account and a password. Identifiers outside this set,
			// 0x8911 and 0x8912 included, fall to the one-byte default step.
			int iEight=(int)bData[index];
			iEight=iEight&0x40;		//只取第7位
			string strResult="";
			if(iEight >= 0x40)
			{
				strResult=res.GetRes(191);
			}
			else
			{
				strResult=res.GetRes(192);
			}

            index = 11;
			//配置序号
			int iMetercountIndex=int.Parse(bData[index].ToString()); //个数,每位对应一块配置了的表计，第7位为第一块表，第6位为第二块表，依次类推
			if(iSerial == 0)
			{
				iMetercountIndex=(iMetercountIndex==1)?0:iMetercountIndex;
			}
			else
			{
				for (int i = 0; i < iSerial; i++)
				{
					iMetercountIndex=(int)iMetercountIndex/2;
				}
			}

            index += 8;

			//初始化变量
			int iEnable=0;
			int iAttribute=1;
			string strAddress="";
			int iProtocol=0;
			int iSerialPort=0;
			int iBoundRate=0;
			int iConnectMode=1;
			int iRatingVolt=0;
			float fRatingCurrent=0;
			float fUnbalanceCurrentLimit=0;
			float fUnbalanceCurrentRestoreLimit=0;

            float fCurrentOutloadRate = 0;

            int iVerifyBit=0;
            int iDataBit=0;
            int iStopBit=0;

            string strUserAccount = "";
            string strPassword = "";
		    
            // Holds the 40 password bytes of unit 0x8935; every occurrence of that unit overwrites
            // all 40 bytes before decoding.
            byte[] passdata = new byte[40];

            while (index < bData.Length)
			{
				//结束了
				if(bData[index+1]==0x16)
				{
					break;
				}

                int iPropery = bData[index] + bData[index + 1] * 256;	//数据单元标识
                switch (iPropery)
				{
					case 0x8900:
						iEnable=bData[index+2];
						index+=2+1;
						break;
                    case 0x8901:
						iAttribute=bData[index+2];
						index+=2+1;
						break;
                    case 0x8902:
                        for (int i = index + 2; i < index + 8; i++)
                        {
                            strAddress = CommonClass.GetStringFromByte(bData[i]) + strAddress;
                        }
                        index += 8;
						break;
                    case 0x8903:
                        iProtocol=int.Parse(CommonClass.GetStringFromByte(bData[index+2]));
						index+=2+1;
						break;
                    case 0x8904:
                        iSerialPort=int.Parse(CommonClass.GetStringFromByte(bData[index + 2]));
						index += 2 + 1;
						break;
                    case 0x8905:
                        iBoundRate=bData[index+2]*300;
						index+=2+1;
						break;
                    case 0x8910:
						iConnectMode=bData[index+2];
						index+=2+1;
						break;
                    case 0x8913:
                        iRatingVolt = int.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8914:
                        fRatingCurrent = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8921:
                        fUnbalanceCurrentLimit = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8922:
                        fUnbalanceCurrentRestoreLimit = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8925:
                        fCurrentOutloadRate = float.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + "." + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;
                    case 0x8930:
                        // Serial-format units 0x8930 to 0x8932 keep the raw byte value with no
                        // text conversion, each spanning 3 bytes.
                        iVerifyBit=bData[index+2];
						index+=2+1;
						break;
                    case 0x8931:
                        iDataBit=bData[index+2];
						index+=2+1;
						break;
                    case 0x8932:
                        iStopBit=bData[index+2];
						index+=2+1;
						break;
                    case 0x8934:
                        strUserAccount = "";
                        // Account bytes +2..+9 are prepended like the meter address, so the last
                        // byte's text comes first; it is reset to "" first so a repeated unit
                        // replaces rather than extends it. The unit spans 10 bytes.
                        for (int i =  index + 2; i <  index + 10; i++)
                        {
                            strUserAccount = CommonClass.GetStringFromByte(bData[i]) + strUserAccount;
                        }
                        index += 10;
                        break;
                    case 0x8935:
                        // The 40 value bytes at +2..+41 are copied in order into passdata and then
                        // decoded; the unit spans 42 bytes in all.
                        for (int i = index + 2; i < index + 42; i++)
                        {
                            passdata[i - index - 2] = bData[i];
                        }
                        strPassword = GetPEAPassword(passdata);
                        index += 42;
                        break;
					default:
						index++;
						break;
				}
			}
            // Serial format, account and password are zero or empty unless their units appear in
            // the frame.
            return new MeterParameter_Tai(iSerial, iMetercountIndex, iEnable, iAttribute, strAddress, iProtocol, iSerialPort, iBoundRate, iConnectMode, iRatingVolt, fRatingCurrent, fUnbalanceCurrentLimit, fUnbalanceCurrentRestoreLimit, fCurrentOutloadRate, iVerifyBit, iDataBit, iStopBit, strUserAccount, strPassword, strResult);
		}

        private string GetPEAPassword(byte[] bData)
        {
            // Trailing bytes equal to 0x00 or 0xFF are trimmed from the end first; a buffer made
            // only of such bytes returns "".
            int iEnd = bData.Length - 1;

            while (iEnd >= 0)
            {
                if (bData[iEnd] == 0 || bData[iEnd] == 0xFF)
                    iEnd--;
                else
                    break;
            }

            if (iEnd < 0)
                return "";

            // What remains must be a whole number of 4-byte groups; any other length returns ""
            // rather than a partial result, so 40 bytes yield at most 10 characters.
            if ((iEnd + 1) % 4 != 0)
                return "";

            int iLen = (iEnd + 1) / 4;

            string strPassword = "";

            for (int i = 0; i < iLen; i++)
            {
                // 0x30 is subtracted from all four bytes of a group, then the second and first
                // form one value (second*16 + first) and the fourth and third another. Example:
                // 0x31 0x33 0x34 0x36 give 1, 3, 4, 6, so iValue1 = 3*16 + 1 = 49, the character
                // '1', and iValue2 = 6*16 + 4 = 100, the character 'd'.
                byte bFirst = (byte)(bData[i * 4] - (byte)(0x30));
                byte bSecond = (byte)(bData[i * 4 + 1] - (byte)(0x30));
                byte bThird = (byte)(bData[i * 4 + 2] - (byte)(0x30));
                byte bFouth = (byte)(bData[i * 4 + 3] - (byte)(0x30));

                int iValue1 = bSecond * 16 + bFirst;
                int iValue2 = bFouth * 16 + bThird;

                char _char1 = (char)(byte)iValue1;
                char _char2 = (char)(byte)iValue2;

                // The two characters, second value first ("d1" in the example), go to
                // CommonClass.GetByteForm16HexChar, and its result cast to char is one password
                // character.
                char _char = (char)CommonClass.GetByteForm16HexChar(_char2.ToString() + _char1.ToString());

                // Prepending means the last group in the buffer supplies the first character of
                // the result.
                strPassword = _char + strPassword;
            }
            return strPassword;
        }

		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainMeterDownLoadParameter(byte[] bData)
		{
			// Reply to a meter-parameter download, decoded exactly like
			// ExplainCommDownLoadParameter: length check, count at bytes 9 and 10, a single code
			// at byte 11, otherwise 3-byte entries from byte 12 up to the 0x16 marker.
			string strReturn="";

			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				// A lone record's code goes straight through GetErrorMessage, so success on this
				// path returns "".
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

                    int iPropery = bData[iIndex] + bData[iIndex + 1] * 256;	//数据单元标识
					string strErrMsg="";
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);

					// Each failing entry is listed as message 190 plus its error text and "\n\r";
					// successful entries add nothing.
					if(strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				// Message 189 stands in when every entry reported code 0x00 or the list was empty.
				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}

		#endregion

		#region HL3202终端告警参数

		/// <summary>
		/// 解析告警参数内容
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public AlarmParameter ExplainAlarmReadParameter(byte[] bData)
		{
			//告警标志数据单元
			int index=21;
			// Returns null rather than an empty flag set when the frame ends before offset 21 or
			// before all 16 flag bytes at 21..36 are present, so a full result needs at least 37
			// bytes.
			if(index >= bData.Length) return null;

			string strFlag="";

			for(int i=0;i<16;i++)
			{
				if(i+index >= bData.Length)
					return null;

				// Each byte is rendered most significant bit first and then reversed, so the
				// stored text starts at bit 0. Example: 0x05 renders as "00000101" and is stored
				// as "10100000". After 16 bytes the string holds 128 characters, and character n
				// is bit n%8 of byte 21 + n/8.
				string strChar=GetBinaryStringFromByte(bData[index+i]);
				string strTemp="";
				for(int j=0;j<strChar.Length;j++)
					strTemp=strChar.Substring(j,1)+strTemp;

				strFlag+=strTemp;
			}

			// No status bit is checked; any frame long enough produces a result.
			return new AlarmParameter(strFlag);
		}
		
		/// <summary>
		/// 字节转换成二进制字符串
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		private string GetBinaryStringFromByte(byte bData)
		{
			// The mask starts at 128 and is halved eight times, so the output always has 8
			// characters, most significant bit first: 0xA0 gives "10100000".
			string strReturn="";
			int iData=(int)bData;
			int iMARK=128;
			for(int iMove=0;iMove<8;iMove++)
			{
				int iMask=(int)(iData&iMARK);
				if(iMask>0)
					strReturn+="1";
				else
					strReturn+="0";

				iMARK/=2;
			}

			return strReturn;
		}

		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainAlarmDownLoadParameter(byte[] bData)
		{
			// Reply to an alarm-parameter download, decoded with the same scheme and the same
			// messages 188, 189 and 190 as the other download parsers.
			string strReturn="";

			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				// Single-record path: the error text for byte 11, or "" when that code is 0x00.
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

					int iPropery=bData[iIndex]+bData[iIndex + 1]*256;	//数据单元标识
					string strErrMsg="";
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);

					if(strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}
		#endregion

		#region 公共部分

		/// <summary>
		/// 返回错误的字符串描述
		/// </summary>
		/// <param name="bErrorCode"></param>
		/// <returns></returns>
		private string GetErrorMessage(byte bErrorCode)
		{
			// Code 0x00 maps to "", which the download parsers read as no error; 0x01 to 0x04 map
			// to messages 193 to 196 and 0x11 to 0x13 to 197 to 199. Every other code, however
			// unusual, maps to message 200, so any nonzero code yields text.
			string strReturn="";
			
			switch(bErrorCode)
			{
				case 0x00:
					strReturn="";
					break; 
				case 0x01:
					strReturn=res.GetRes(193);
					break;
				case 0x02:
					strReturn=res.GetRes(194);
					break;
				case 0x03:
					strReturn=res.GetRes(195);
					break;
				case 0x04:
					strReturn=res.GetRes(196);
					break;
				
				case 0x11:	//定点冻结无数据
					strReturn=res.GetRes(197);
					break;
				case 0x12:	//定点冻结密码错误
					strReturn=res.GetRes(198);
					break;
				case 0x13:	//定点冻结密码超宽限
					strReturn=res.GetRes(199);
					break;
					
				default:
					strReturn=res.GetRes(200);
					break;
			}

			return strReturn;
		}

		#endregion


		#region HL3202终端时间参数

		/// <summary>
		/// 解析时间参数内容
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public OntimeParameter ExplainOntimeReadParameter(byte[] bData)
		{
			//时间数据单元
			string strTime="";
			// Six bytes from offset 21 hold, in order, second, minute, hour, day, month and
			// two-digit year. Each byte is split into its high and low nibble and both are written
			// in decimal, so 0x45 gives "4" then "5", that is "45".
			int index=21;

			//列时间顺序为：【秒】【分】【时】【日】【月】【年】
			string strSecond="";
			int iHight=bData[index]/16;
			strSecond=iHight.ToString();
			int iLow=bData[index]%16;
			strSecond+=iLow.ToString();

			string strMinute="";
			index++;
			iHight=bData[index]/16;
			strMinute=iHight.ToString();
			iLow=bData[index]%16;
			strMinute+=iLow.ToString();

			string strHour="";
			index++;
			iHight=bData[index]/16;
			strHour=iHight.ToString();
			iLow=bData[index]%16;
			strHour+=iLow.ToString();

			string strDay="";
			index++;
			iHight=bData[index]/16;
			strDay=iHight.ToString();
			iLow=bData[index]%16;
			strDay+=iLow.ToString();

			string strMonth="";
			index++;
			iHight=bData[index]/16;
			strMonth=iHight.ToString();
			iLow=bData[index]%16;
			strMonth+=iLow.ToString();

			string strYear="";
			index++;
			iHight=bData[index]/16;
			strYear=iHight.ToString();
			iLow=bData[index]%16;
			strYear+=iLow.ToString();

            // The year text is prefixed with "20", fixing the century. DateTime.Parse follows the
            // current culture; a nibble above 9 adds extra digits (0x1A gives "110"), and any
            // field out of range makes it throw FormatException, abandoning the call.
            DateTime dYear = DateTime.Parse("20" + strYear + "-" + strMonth + "-" + strDay + " " + strHour + ":" + strMinute + ":" + strSecond);

			// The returned text is always message 177; this method has no failure branch and does
			// not read byte 8.
			strTime=res.GetRes(177);

            return new OntimeParameter(dYear, strTime);
		}

		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainOntimeDownLoadParameter(byte[] bData)
		{
			string strReturn="";

			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

					int iPropery=bData[iIndex]+bData[iIndex + 1]*256;	//数据单元标识
					string strErrMsg="";
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);

					if(strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}
		#endregion

		#region HL3202终端测量参数


		#region 解析测量参数方式

		public ReadDataValues ExplainMeterReadData(byte[] bData,int iCommandType)
		{
			//电能表数据单元
			int index=8;
			// When bit 0x40 of byte 8 is set the method returns at once with the error text for
			// the code at byte 11 and bSuccess false, passing one empty string for each of the 86
			// measurement fields.
			int iEight=(int)bData[index];
			iEight=iEight&0x40;		//只取第7位
			string strResult="";
			bool bSuccess=false;
			if(iEight >= 0x40)
			{
				strResult=GetErrorMessage(bData[index+3]);
				bSuccess=false;

				return new ReadDataValues(strResult,bSuccess,iCommandType,
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","","","","","",
					"","","","","","");
			}
			else
			{
				// Otherwise bSuccess is true and the status is message 192 whatever the command
				// type, even for a type with no branch below, whose result then has every field
				// empty.
				strResult=res.GetRes(192);
				bSuccess=true;
			}

			// All fields start as "" and only the group selected by iCommandType is filled, so
			// each result carries one group.
			string strVoltA="";
			string strVoltB="";
			string strVoltC="";
			string strCurrentA="";
			string strCurrentB="";
			string strCurrentC="";
			string strAngleA="";
			string strAngleB="";
			string strAngleC="";
			string strFrequecy="";
			string strPFA="";
			string strPFB="";
			string strPFC="";
			string strPFTotal="";
			string strkWA="";
			string strkWB="";
			string strkWC="";
			string strkWTotal="";
			string strkvarA="";
			string strkvarB="";
			string strkvarC="";
			string strkvarTotal="";
			string strkVAA="";
			string strkVAB="";
			string strkVAC="";
			string strkVATotal="";

			string strkWhTotal="";
			string strkvarhTotal="";
			string strRekWhTotal="";
			string strRekvarhTotal="";

			string strkWhTop="";
			string strkvarhTop="";
			string strRekWhTop="";
			string strRekvarhTop="";

			string strkWhPeak="";
			string strkvarhPeak="";
			string strRekWhPeak="";
			string strRekvarhPeak="";

			string strkWhFlat="";
			string strkvarhFlat="";
			string strRekWhFlat="";
			string strRekvarhFlat="";

			string strkWhValley="";
			string strkvarhValley="";
			string strRekWhValley="";
			string strRekvarhValley="";

			string strMaxkWhTotalTime="";
			string strMaxkWhTotal="";
			string strMaxkvarhTotalTime="";
			string strMaxkvarhTotal="";
			string strMaxRekWhTotalTime="";
			string strMaxRekWhTotal="";
			string strMaxRekvarhTotalTime="";
			string strMaxRekvarhTotal="";
			
			string strMaxkWhTopTime="";
			string strMaxkWhTop="";
			string strMaxkvarhTopTime="";
			string strMaxkvarhTop="";
			string strMaxRekWhTopTime="";
			string strMaxRekWhTop="";
			string strMaxRekvarhTopTime="";
			string strMaxRekvarhTop="";
			
			string strMaxkWhPeakTime="";
			string strMaxkWhPeak="";
			string strMaxkvarhPeakTime="";
			string strMaxkvarhPeak="";
			string strMaxRekWhPeakTime="";
			string strMaxRekWhPeak="";
			string strMaxRekvarhPeakTime="";
			string strMaxRekvarhPeak="";
			
			string strMaxkWhFlatTime="";
			string strMaxkWhFlat="";
			string strMaxkvarhFlatTime="";
			string strMaxkvarhFlat="";
			string strMaxRekWhFlatTime="";
			string strMaxRekWhFlat="";
			string strMaxRekvarhFlatTime="";
			string strMaxRekvarhFlat="";
			
			string strMaxkWhValleyTime="";
			string strMaxkWhValley="";
			string strMaxkvarhValleyTime="";
			string strMaxkvarhValley="";
			string strMaxRekWhValleyTime="";
			string strMaxRekWhValley="";
			string strMaxRekvarhValleyTime="";
			string strMaxRekvarhValley="";

			//瞬时量
			if(iCommandType == 4)
			{
				index=14;
				// Types 4 to 15 share this extraction: the first 14 bytes are dropped and the next
				// Length - 19 bytes copied, leaving the last 5 out; a frame shorter than 19 bytes
				// gives a negative size and the allocation throws. Values are 8 bytes each at
				// fixed payload offsets: type 4 has voltages, currents and angles of phases A to C
				// at 0 to 64 and frequency at 120, so its layout spans 128 bytes.
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Each 8-byte slice goes through CommonClass.CurrentEnergyByteConvert62056 and the
				// unit suffix is appended here; frequency and power factor get none.
				strVoltA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" V";
				strVoltB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" V";
				strVoltC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" V";
				strCurrentA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" A";
				strCurrentB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8))+" A";
				strCurrentC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+" A";
				strAngleA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8))+" Angle";
				strAngleB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+" Angle";
				strAngleC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,64,8))+" Angle";
				strFrequecy=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,120,8))+"";
			}
			else if(iCommandType == 5)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Type 5 fields are not in offset order: PF A to C at 0 to 16, kW A to C at 24 to
				// 40, kvar A to C at 48 to 64, kVA A to C at 72 to 88, then totals kW at 96, kvar
				// 104, kVA 112 and PF 120.
				strPFA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+"";
				strPFB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";
				strPFC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+"";
				strPFTotal=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,120,8))+"";

				strkWA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kW";
				strkWB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8))+" kW";
				strkWC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+" kW";
				strkWTotal=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,96,8))+" kW";
				strkvarA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8))+" kvar";
				strkvarB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+" kvar";
				strkvarC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,64,8))+" kvar";
				strkvarTotal=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,104,8))+" kvar";
				strkVAA=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,72,8))+" kVA";
				strkVAB=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,80,8))+" kVA";
				strkVAC=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,88,8))+" kVA";
				strkVATotal=CommonClass.CurrentEnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,112,8))+" kVA";
			}
			else if(iCommandType == 6)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Types 6 to 10 each carry one tariff group (Total, Top, Peak, Flat, Valley) as
				// four 8-byte registers at 0, 8, 16 and 24 in the order kWh, kvarh, RekWh,
				// Rekvarh, converted by EnergyByteConvert62056 instead of the instantaneous
				// converter.
				strkWhTotal=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" kWh";
				strkvarhTotal=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" kvarh";
				strRekWhTotal=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" kWh";
				strRekvarhTotal=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kvarh";
			}
			else if(iCommandType == 7)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Top group, type 7, same four-register layout as type 6.
				strkWhTop=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" kWh";
				strkvarhTop=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" kvarh";
				strRekWhTop=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" kWh";
				strRekvarhTop=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kvarh";
			}
			else if(iCommandType == 8)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Peak group, type 8, same layout.
				strkWhPeak=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" kWh";
				strkvarhPeak=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" kvarh";
				strRekWhPeak=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" kWh";
				strRekvarhPeak=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kvarh";
			}
			else if(iCommandType == 9)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Flat group, type 9, same layout.
				strkWhFlat=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" kWh";
				strkvarhFlat=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" kvarh";
				strRekWhFlat=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" kWh";
				strRekvarhFlat=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kvarh";
			}
			else if(iCommandType == 10)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Valley group, type 10, same layout.
				strkWhValley=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8))+" kWh";
				strkvarhValley=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+" kvarh";
				strRekWhValley=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8))+" kWh";
				strRekvarhValley=CommonClass.EnergyByteConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+" kvarh";
			}

			//最大需量
			else if(iCommandType == 11)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Types 11 to 15 use the same tariff order with four pairs, each an 8-byte time
				// then an 8-byte value, at 0/8, 16/24, 32/40 and 48/56, so the layout spans 64
				// bytes. Times go through MaxReqandTimeConvert62056 and values through
				// MaxReqandDataConvert62056, with no unit suffix.
				strMaxkWhTotalTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8));
				strMaxkWhTotal=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";

				strMaxkvarhTotalTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8));
				strMaxkvarhTotal=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+"";
				
				strMaxRekWhTotalTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8));
				strMaxRekWhTotal=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+"";

				strMaxRekvarhTotalTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8));
				strMaxRekvarhTotal=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+"";
			}
			else if(iCommandType == 12)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Type 12, Top group, same pair layout as type 11.
				strMaxkWhTopTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8));
				strMaxkWhTop=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";

				strMaxkvarhTopTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8));
				strMaxkvarhTop=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+"";
				
				strMaxRekWhTopTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8));
				strMaxRekWhTop=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+"";

				strMaxRekvarhTopTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8));
				strMaxRekvarhTop=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+"";
			}
			else if(iCommandType == 13)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Type 13, Peak group, same pair layout.
				strMaxkWhPeakTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8));
				strMaxkWhPeak=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";

				strMaxkvarhPeakTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8));
				strMaxkvarhPeak=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+"";
				
				strMaxRekWhPeakTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8));
				strMaxRekWhPeak=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+"";

				strMaxRekvarhPeakTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8));
				strMaxRekvarhPeak=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+"";
			}
			else if(iCommandType == 14)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Type 14, Flat group, same pair layout.
				strMaxkWhFlatTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8));
				strMaxkWhFlat=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";

				strMaxkvarhFlatTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8));
				strMaxkvarhFlat=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+"";
				
				strMaxRekWhFlatTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8));
				strMaxRekWhFlat=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+"";

				strMaxRekvarhFlatTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8));
				strMaxRekvarhFlat=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+"";
			}
			else if(iCommandType == 15)
			{
				index=14;
				byte[] bDatatemp=new byte[bData.Length-14-3-2];
                for (int i = 0; i < bDatatemp.Length; i++)
                    bDatatemp[i] = bData[i + index];

				// Type 15, Valley group, same pair layout.
				strMaxkWhValleyTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,0,8));
				strMaxkWhValley=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,8,8))+"";

				strMaxkvarhValleyTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,16,8));
				strMaxkvarhValley=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,24,8))+"";
				
				strMaxRekWhValleyTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,32,8));
				strMaxRekWhValley=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,40,8))+"";

				strMaxRekvarhValleyTime=CommonClass.MaxReqandTimeConvert62056(CommonClass.GetSubBytes(bDatatemp,48,8));
				strMaxRekvarhValley=CommonClass.MaxReqandDataConvert62056(CommonClass.GetSubBytes(bDatatemp,56,8))+"";
			}
			
			// Every argument after the command type is a string, so the order here must match the
			// ReadDataValues constructor exactly; a swapped pair would still compile and silently
			// mislabel values.
			return new ReadDataValues(strResult,bSuccess,iCommandType,strVoltA,strVoltB,strVoltC,strCurrentA,strCurrentB,strCurrentC,strAngleA,strAngleB,strAngleC,strFrequecy,strPFA,strPFB,strPFC,strPFTotal,strkWA,strkWB,strkWC,strkWTotal,strkvarA,strkvarB,strkvarC,strkvarTotal,strkVAA,strkVAB,strkVAC,strkVATotal,strkWhTotal,strkvarhTotal,strRekWhTotal,strRekvarhTotal,strkWhTop,strkvarhTop,strRekWhTop,strRekvarhTop,strkWhPeak,strkvarhPeak,strRekWhPeak,strRekvarhPeak,strkWhFlat,strkvarhFlat,strRekWhFlat,strRekvarhFlat,strkWhValley,strkvarhValley,strRekWhValley,strRekvarhValley,
				strMaxkWhTotalTime,strMaxkWhTotal,strMaxkvarhTotalTime,strMaxkvarhTotal,strMaxRekWhTotalTime,strMaxRekWhTotal,strMaxRekvarhTotalTime,strMaxRekvarhTotal,strMaxkWhTopTime,strMaxkWhTop,strMaxkvarhTopTime,strMaxkvarhTop,strMaxRekWhTopTime,strMaxRekWhTop,strMaxRekvarhTopTime,strMaxRekvarhTop,strMaxkWhPeakTime,strMaxkWhPeak,strMaxkvarhPeakTime,strMaxkvarhPeak,strMaxRekWhPeakTime,strMaxRekWhPeak,strMaxRekvarhPeakTime,strMaxRekvarhPeak,strMaxkWhFlatTime,strMaxkWhFlat,strMaxkvarhFlatTime,strMaxkvarhFlat,strMaxRekWhFlatTime,strMaxRekWhFlat,strMaxRekvarhFlatTime,strMaxRekvarhFlat,strMaxkWhValleyTime,strMaxkWhValley,strMaxkvarhValleyTime,strMaxkvarhValley,strMaxRekWhValleyTime,strMaxRekWhValley,strMaxRekvarhValleyTime,strMaxRekvarhValley);
		}
		
		#endregion




		#region 集中器专用测量数据解析


		public ReadDataValueForConcen ExplainMeterReadData(byte[] bData)
		{
			//电能表数据单元
			int index=8;
			// Bit 0x40 of byte 8 selects message 191 and bSuccess false, or 192 and true, but the
			// data units are decoded in both cases.
			int iEight=(int)bData[index];
			iEight=iEight&0x40;		//只取第7位
			string strResult="";
			bool bSuccess=false;
			if(iEight >= 0x40)
			{
				strResult=res.GetRes(191);
				bSuccess=false;
			}
			else
			{
				strResult=res.GetRes(192);
				bSuccess=true;
			}
			
			// Units start at offset 19 and are walked like the meter-parameter units, ending at a
			// 0x16 high identifier byte; decoded values are joined as text in frame order.
			index=19;
			string strData="";
		
			while(index < bData.Length)
			{
				//结束了
				if(bData[index+1]==0x16)
				{
					break;
				}

				int iPropery=bData[index]+bData[index + 1]*256;	//数据单元标识

                // dValue and strDate are reset for every unit, so no value carries over between
                // units.
                double dValue = 0;
				string strDate="";

				switch (iPropery)
				{                        
					//有功电能示值 kWh
					case 0x9010:
					case 0x9011:
					case 0x9012:
					case 0x9013:
					case 0x9014:
					case 0x9020:
					case 0x9021:
					case 0x9022:
					case 0x9023:
					case 0x9024:
						// Energy values use 4 bytes: "0." plus the text of +2 is the fraction, +3
						// the units, +4 the hundreds and +5 the ten-thousands. Example: texts
						// "25", "34", "12" and "00" give 0.25 + 34 + 1200 + 0 = 1234.25 kWh; the
						// unit spans 6 bytes.
						dValue = double.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2])) + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) + double.Parse(CommonClass.GetStringFromByte(bData[index + 4])) * 100d + double.Parse(CommonClass.GetStringFromByte(bData[index + 5])) * 10000d;
						index+=2+4;
						// A ';' goes before every value except the first, giving text such as
						// "1234.25 kWh;12.3456 kW".
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kWh";
						break;

					//无功电能示值 kvarh
					case 0x9110:
					case 0x9111:
					case 0x9112:
					case 0x9113:
					case 0x9114:
					case 0x9120:
					case 0x9121:
					case 0x9122:
					case 0x9123:
					case 0x9124:
						// Reactive energy uses the same four-byte weighting as active energy, with
						// the unit kvarh.
						dValue = double.Parse("0." + CommonClass.GetStringFromByte(bData[index + 2])) + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) + double.Parse(CommonClass.GetStringFromByte(bData[index + 4])) * 100d + double.Parse(CommonClass.GetStringFromByte(bData[index + 5])) * 10000d;
						index+=2+4;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kvarh";
						break;

					//有功最大需量 kW
					case 0xA010:
					case 0xA011:
					case 0xA012:
					case 0xA013:
					case 0xA014:
					case 0xA020:
					case 0xA021:
					case 0xA022:
					case 0xA023:
					case 0xA024:
						// Demand values use 3 bytes weighted 0.0001, 0.01 and 1: texts "56", "34"
						// and "12" give 0.0056 + 0.34 + 12 = 12.3456; the unit spans 5 bytes.
						dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) * 0.0001 + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) * 0.01 + double.Parse(CommonClass.GetStringFromByte(bData[index + 4]));
						index+=2+3;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kW";
						break;

					//无功最大需量 kvar
					case 0xA110:
					case 0xA111:
					case 0xA112:
					case 0xA113:
					case 0xA114:
					case 0xA120:
					case 0xA121:
					case 0xA122:
					case 0xA123:
					case 0xA124:
						dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) * 0.0001 + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) * 0.01 + double.Parse(CommonClass.GetStringFromByte(bData[index + 4]));
						index+=2+3;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kvar";
						break;

					//mmhhDDMM（最大需量发生时间）
					case 0xB010:
					case 0xB011:
					case 0xB012:
					case 0xB013:
					case 0xB014:
					case 0xB020:
					case 0xB021:
					case 0xB022:
					case 0xB023:
					case 0xB024:
					case 0xB110:
					case 0xB111:
					case 0xB112:
					case 0xB113:
					case 0xB114:
					case 0xB120:
					case 0xB121:
					case 0xB122:
					case 0xB123:
					case 0xB124:
                        // The time is built as year-month-day hour:minute:00, the year taken from
                        // the local clock at parse time, then month from +5, day +4, hour +3 and
                        // minute +2. The text is never parsed, so odd values pass through as they
                        // are.
                        strDate = System.DateTime.Now.Year.ToString() + "-" + CommonClass.GetStringFromByte(bData[index + 5]) + "-" + CommonClass.GetStringFromByte(bData[index + 4]) + " " + CommonClass.GetStringFromByte(bData[index + 3]) + ":" + CommonClass.GetStringFromByte(bData[index + 2]) + ":00";
						index+=2+4;
						// Times go in square brackets with no ';' before them, so each stamp sits
						// directly after the preceding value in strData.
						strData += "[" + strDate.ToString() + "]";
						break;

					//V（电压）
					case 0xB611:
					case 0xB612:
					case 0xB613:
                        // Voltage: the text of +2 plus that of +3 times 100, so "20" and "02" give
                        // 20 + 200 = 220 V.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) * 100d;
						index+=2+2;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" V";
						break;

					//A（电流）
					case 0xB621:
					case 0xB622:
					case 0xB623:
                        // Current: the text of +2 in hundredths plus +3 whole, so "50" and "01"
                        // give 0.5 + 1 = 1.5 A.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) * 0.01 + double.Parse(CommonClass.GetStringFromByte(bData[index + 3]));
						index+=2+2;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" A";
						break;

					//kW（功率）
					case 0xB630:
					case 0xB631:
					case 0xB632:
					case 0xB633:
                        // Active power reuses the 3-byte demand weighting and spans 5 bytes.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) * 0.0001 + double.Parse(CommonClass.GetStringFromByte(bData[index + 3])) * 0.01 + double.Parse(CommonClass.GetStringFromByte(bData[index + 4]));
						index+=2+3;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kW";
						break;

					//kvar（无功功率）
					case 0xB640:
					case 0xB641:
					case 0xB642:
					case 0xB643:
                        // Reactive power uses the 2-byte current weighting and spans 4 bytes.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 2])) * 0.01 + double.Parse(CommonClass.GetStringFromByte(bData[index + 3]));
						index+=2+2;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue+" kvar";
						break;

					//n.nnn
					case 0xB650:
					case 0xB651:
					case 0xB652:
					case 0xB653:
                        // n.nnn format: first character of +3's text, a point, its second
                        // character, then the text of +2, so "09" and "85" give "0.985". The text
                        // of +3 needs at least two characters or Substring throws.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 3]).Substring(0, 1) + "." + CommonClass.GetStringFromByte(bData[index + 3]).Substring(1, 1) + CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue;
						break;

					//nnn.n
					case 0xB660:
					case 0xB661:
					case 0xB662:
                        // nnn.n format: the text of +3, the first character of +2's text, a point
                        // and its second character, so "05" and "03" give "050.3", parsed as 50.3.
                        // Neither of these two formats appends a unit.
                        dValue = double.Parse(CommonClass.GetStringFromByte(bData[index + 3]) + CommonClass.GetStringFromByte(bData[index + 2]).Substring(0, 1) + "." + CommonClass.GetStringFromByte(bData[index + 2]).Substring(1, 1));
						index+=2+2;
						if(strData.Trim().Length > 0) strData+=";";							
						strData+=dValue;
						break;

					default:
						index++;
						break;
				}
			}

			// strData is empty when no recognised unit appears before the marker.
			return new ReadDataValueForConcen(bSuccess,strData,strResult);
		}


		public ReadPowerParameter ExplainPowerReadParameter(byte[] bData)
		{
			//电能表数据单元
			int index=8;
			// Reads the status bit and then the single raw byte at offset 21; that byte is read
			// even on failure, so the frame needs at least 22 bytes either way.
			int iEight=(int)bData[index];
			iEight=iEight&0x40;	
			string strResult="";
			bool bSuccess=false;
			if(iEight >= 0x40)
			{
				strResult=res.GetRes(191);
				bSuccess=false;
			}
			else
			{
				strResult=res.GetRes(192);
				bSuccess=true;
			}
			
			index=21;
			int iValue=bData[index];

			// On success message 177 replaces 192, so 192 is never returned from this method; on
			// failure message 191 is kept.
			if(bSuccess) strResult=res.GetRes(177);

			return new ReadPowerParameter(bSuccess,iValue,strResult);
		}

		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainPowerDownLoadParameter(byte[] bData)
		{
			// Reply to a power-parameter download, decoded like the other download parsers.
			string strReturn="";

			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

					int iPropery=bData[iIndex]+bData[iIndex + 1]*256;	//数据单元标识
					string strErrMsg="";
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);

					if(strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}
		#endregion




		#region 停上电参数解析


		public ReadStopPowerParameter ExplainStopPowerReadParameter(byte[] bData)
		{
			//电能表数据单元
			int index;
			// Status comes from bit 0x40 of byte 8 as in the other readers; any field whose unit
			// is missing from the frame stays 0.
			int iEight=(int)bData[8];
			iEight=iEight&0x40;		//只取第7位
			bool bSuccess=false;
			int iHour=0;
			int iMinute=0;
            int iValue1 = 0;
            int iValue2 = 0;
            int iValue3 = 0;
            int iValue4 = 0;

			string strResult="";
			if(iEight >= 0x40)
			{
				strResult=res.GetRes(191);
				bSuccess=false;
			}
			else
			{
				strResult=res.GetRes(192);
				bSuccess=true;
			}
			
			// Same unit walk as the concentrator reader, from offset 19 up to the 0x16 marker,
			// with one-byte steps over unknown identifiers.
			index=19;
		
			while(index < bData.Length)
			{
				//结束了
				if(bData[index+1]==0x16)
				{
					break;
				}

				int iPropery=bData[index]+bData[index + 1]*256;	//数据单元标识
				switch (iPropery)
				{
					//HH时MM分（停电时间）
					case 0x8064:
                        // Hour is the text of +3 and minute that of +2, each passed to int.Parse;
                        // the unit spans 4 bytes.
                        iHour = int.Parse(CommonClass.GetStringFromByte(bData[index + 3]));
                        iMinute = int.Parse(CommonClass.GetStringFromByte(bData[index + 2]));
						index+=2+2;
						break;

					//mm %（设定上电保电配置值1）
					case 0x8210:
                        // The four 0x8210 to 0x8213 values keep the raw byte with no text
                        // conversion, each unit spanning 3 bytes.
                        iValue1 = bData[index + 2];
						index+=2+1;
						break;

					//mm %（设定上电保电配置值2）
					case 0x8211:
                        iValue2 = bData[index + 2];
						index+=2+1;
						break;

					//mm %（设定上电保电配置值3）
					case 0x8212:
                        iValue3 = bData[index + 2];
						index+=2+1;
						break;

					//mm %（设定上电保电配置值4）
					case 0x8213:
                        iValue4 = bData[index + 2];
						index+=2+1;
						break;
					
					default:
						index++;
						break;
				}
			}

			// As in ExplainPowerReadParameter, success swaps the status text for message 177.
			if(bSuccess) strResult=res.GetRes(177);

            return new ReadStopPowerParameter(bSuccess, iHour, iMinute, iValue1, iValue2, iValue3, iValue4, strResult);
		}


		/// <summary>
		/// 解析下载命令返回，输出有效的错误信息
		/// </summary>
		/// <param name="bData"></param>
		/// <returns></returns>
		public string ExplainStopPowerDownLoadParameter(byte[] bData)
		{
			// Reply to a stop-power parameter download, using the shared download decoding with
			// messages 188, 189 and 190.
			string strReturn="";

			if(bData.Length < 11)
			{
				return res.GetRes(188);
			}

			int iRecordsCount=bData[9]+bData[10]*256;

			//处理应答内容
			if(iRecordsCount == 1)
			{
				return GetErrorMessage(bData[11]);
			}
			else
			{			
				//处理多条应答
				int iIndex=12;
				while(iIndex<bData.Length)
				{
					//结束了
					if(bData[iIndex+1]==0x16)
					{
						break;
					}

					int iPropery=bData[iIndex]+bData[iIndex + 1]*256;	//数据单元标识
					string strErrMsg="";
					strErrMsg=GetErrorMessage(bData[iIndex+2]);
					string strPostion=CommonClass.GetStringFromByte(bData[iIndex+1])+CommonClass.GetStringFromByte(bData[iIndex]);

					if(strErrMsg.Trim().Length > 0)
						strReturn+=res.GetRes(190)+strErrMsg+"\n\r";

					iIndex+=3;
				}

				if(strReturn.Trim().Length <= 0)
					strReturn=res.GetRes(189);

				return strReturn;
			}
		}

		#endregion

        /// <summary>
        /// Result of ExplainStopPowerReadParameter; the constructor copies its arguments into
        /// public fields without checking them.
        /// </summary>
        public class ReadStopPowerParameter
        {
            //结果
            public bool bSuccess = false;
            public int iHour = 0;
            public int iMinute = 0;
            public int iValue1 = 0;
            public int iValue2 = 0;
            public int iValue3 = 0;
            public int iValue4 = 0;
            public string strResult = "";

            public ReadStopPowerParameter(bool _bSuccess, int _iHour, int _iMinute, int _iValue1, int _iValue2, int _iValue3, int _iValue4, string _strResult)
            {
                bSuccess = _bSuccess;
                iHour = _iHour;
                iMinute = _iMinute;
                iValue1 = _iValue1;
                iValue2 = _iValue2;
                iValue3 = _iValue3;
                iValue4 = _iValue4;
                strResult = _strResult;
            }
        }

        /// <summary>
        /// Result of ExplainPowerReadParameter; iValue is the raw byte from offset 21.
        /// </summary>
        public class ReadPowerParameter
        {
            //测量数据
            public bool bSuccess = false;
            public int iValue = 0;
            public string strResult = "";

            public ReadPowerParameter(bool _bSuccess, int _iValue, string _strResult)
            {
                bSuccess = _bSuccess;
                iValue = _iValue;
                strResult = _strResult;
            }
        }

		/// <summary>
		/// Result of the concentrator meter reader; strValue is the ';'-joined text of all decoded
		/// units, with bracketed times in between.
		/// </summary>
		public class ReadDataValueForConcen
		{
			//测量数据
			public bool bSuccess=false;
			public string strValue="";
			public string strResult="";
		
			public ReadDataValueForConcen(bool _bSuccess,	string _strValue,	string _strResult)
			{
				bSuccess=_bSuccess;
				strValue=_strValue;
				strResult=_strResult;
			}
		}

		/// <summary>
		/// Result of the command-typed meter reader: only the group chosen by iCommandType is
		/// non-empty, and on a flagged frame every measurement field is "".
		/// </summary>
		public class ReadDataValues
		{
			//结果
			public string strResult;
			public bool bSuccess;
			public int iCommandType;

			//瞬时量
			public string strVoltA="";
			public string strVoltB="";
			public string strVoltC="";
			public string strCurrentA="";
			public string strCurrentB="";
			public string strCurrentC="";
			public string strAngleA="";
			public string strAngleB="";
			public string strAngleC="";
			public string strFrequecy="";
			public string strPFA="";
			public string strPFB="";
			public string strPFC="";
			public string strPFTotal="";
			public string strkWA="";
			public string strkWB="";
			public string strkWC="";
			public string strkWTotal="";
			public string strkvarA="";
			public string strkvarB="";
			public string strkvarC="";
			public string strkvarTotal="";
			public string strkVAA="";
			public string strkVAB="";
			public string strkVAC="";
			public string strkVATotal="";

			//总电量
			public string strkWhTotal="";
			public string strkvarhTotal="";
			public string strRekWhTotal="";
			public string strRekvarhTotal="";

			//尖电量
			public string strkWhTop="";
			public string strkvarhTop="";
			public string strRekWhTop="";
			public string strRekvarhTop="";

			//峰电量
			public string strkWhPeak="";
			public string strkvarhPeak="";
			public string strRekWhPeak="";
			public string strRekvarhPeak="";

			//平电量
			public string strkWhFlat="";
			public string strkvarhFlat="";
			public string strRekWhFlat="";
			public string strRekvarhFlat="";

			//谷电量
			public string strkWhValley="";
			public string strkvarhValley="";
			public string strRekWhValley="";
			public string strRekvarhValley="";

			//总最大需量
			public string strMaxkWhTotalTime="";
			public string strMaxkWhTotal="";
			public string strMaxkvarhTotalTime="";
			public string strMaxkvarhTotal="";
			public string strMaxRekWhTotalTime="";
			public string strMaxRekWhTotal="";
			public string strMaxRekvarhTotalTime="";
			public string strMaxRekvarhTotal="";
			
			//尖电量最大需量
			public string strMaxkWhTopTime="";
			public string strMaxkWhTop="";
			public string strMaxkvarhTopTime="";
			public string strMaxkvarhTop="";
			public string strMaxRekWhTopTime="";
			public string strMaxRekWhTop="";
			public string strMaxRekvarhTopTime="";
			public string strMaxRekvarhTop="";
			
			//峰电量最大需量
			public string strMaxkWhPeakTime="";
			public string strMaxkWhPeak="";
			public string strMaxkvarhPeakTime="";
			public string strMaxkvarhPeak="";
			public string strMaxRekWhPeakTime="";
			public string strMaxRekWhPeak="";
			public string strMaxRekvarhPeakTime="";
			public string strMaxRekvarhPeak="";
			
			//平电量最大需量
			public string strMaxkWhFlatTime="";
			public string strMaxkWhFlat="";
			public string strMaxkvarhFlatTime="";
			public string strMaxkvarhFlat="";
			public string strMaxRekWhFlatTime="";
			public string strMaxRekWhFlat="";
			public string strMaxRekvarhFlatTime="";
			public string strMaxRekvarhFlat="";
			
			//谷电量最大需量
			public string strMaxkWhValleyTime="";
			public string strMaxkWhValley="";
			public string strMaxkvarhValleyTime="";
			public string strMaxkvarhValley="";
			public string strMaxRekWhValleyTime="";
			public string strMaxRekWhValley="";
			public string strMaxRekvarhValleyTime="";
			public string strMaxRekvarhValley="";

			/// <summary>
			/// Each parameter is copied to the field of the same name; callers must match this
			/// positional order, while the order of the assignments below has no effect.
			/// </summary>
			public ReadDataValues(string _strResult,	bool	_bSuccess,	int	_iCommandType,			string	_strVoltA	,	string	_strVoltB	,	string	_strVoltC	,	string	_strCurrentA	,	string	_strCurrentB	,string	_strCurrentC	,	string	_strAngleA	,	string	_strAngleB	,	string	_strAngleC	,	string	_strFrequecy	,string	_strPFA	,	string	_strPFB	,	string	_strPFC	,	string	_strPFTotal	,	string	_strkWA	,	string	_strkWB	,	string	_strkWC	,	string	_strkWTotal	,	string	_strkvarA	,string	_strkvarB	,	string	_strkvarC	,	string	_strkvarTotal,	string	_strkVAA	,	string	_strkVAB	,	string	_strkVAC	,	string	_strkVATotal,
                                 string _strkWhTotal, string _strkvarhTotal, string _strRekWhTotal, string _strRekvarhTotal, string _strkWhTop, string _strkvarhTop, string _strRekWhTop, string _strRekvarhTop, string _strkWhPeak, string _strkvarhPeak, string _strRekWhPeak, string _strRekvarhPeak, string _strkWhFlat, string _strkvarhFlat, string _strRekWhFlat, string _strRekvarhFlat, string _strkWhValley, string _strkvarhValley, string _strRekWhValley, string _strRekvarhValley,

                                 string _strMaxkWhTotalTime,string _strMaxkWhTotal,string _strMaxkvarhTotalTime,string _strMaxkvarhTotal,string _strMaxRekWhTotalTime,string _strMaxRekWhTotal,string _strMaxRekvarhTotalTime,string _strMaxRekvarhTotal,string _strMaxkWhTopTime,string _strMaxkWhTop,string _strMaxkvarhTopTime,string _strMaxkvarhTop,string _strMaxRekWhTopTime,string _strMaxRekWhTop,string _strMaxRekvarhTopTime,string _strMaxRekvarhTop,string _strMaxkWhPeakTime,string _strMaxkWhPeak,string _strMaxkvarhPeakTime,string _strMaxkvarhPeak,string _strMaxRekWhPeakTime,string _strMaxRekWhPeak,string _strMaxRekvarhPeakTime,string _strMaxRekvarhPeak,string _strMaxkWhFlatTime,string _strMaxkWhFlat,string _strMaxkvarhFlatTime,string _strMaxkvarhFlat,string _strMaxRekWhFlatTime,string _strMaxRekWhFlat,string _strMaxRekvarhFlatTime,string _strMaxRekvarhFlat,string _strMaxkWhValleyTime,string _strMaxkWhValley,string _strMaxkvarhValleyTime,string _strMaxkvarhValley,string _strMaxRekWhValleyTime,string _strMaxRekWhValley,string _strMaxRekvarhValleyTime,string _strMaxRekvarhValley)
			{
				strResult				=	_strResult;
				bSuccess				=	_bSuccess;
				iCommandType			=	_iCommandType;
				strVoltA				=	_strVoltA;
				strVoltB				=	_strVoltB;
				strVoltC				=	_strVoltC;
				strCurrentA				=	_strCurrentA;
				strCurrentB				=	_strCurrentB;
				strCurrentC				=	_strCurrentC;
				strAngleA				=	_strAngleA;
				strAngleB				=	_strAngleB;
				strAngleC				=	_strAngleC;
				strFrequecy				=	_strFrequecy;
				strPFA					=	_strPFA;
				strPFB					=	_strPFB;
				strPFC					=	_strPFC;
				strPFTotal				=	_strPFTotal;
				strkWA					=	_strkWA;
				strkWB					=	_strkWB;
				strkWC					=	_strkWC;
				strkWTotal				=	_strkWTotal;
				strkvarA				=	_strkvarA;
				strkvarB				=	_strkvarB;
				strkvarC				=	_strkvarC;
				strkvarTotal			=	_strkvarTotal;
				strkVAA					=	_strkVAA;
				strkVAB					=	_strkVAB;
				strkVAC					=	_strkVAC;
				strkVATotal				=	_strkVATotal;
				strkWhTotal				=	_strkWhTotal;
				strkvarhTotal			=	_strkvarhTotal;
				strRekWhTotal			=	_strRekWhTotal;
				strRekvarhTotal			=	_strRekvarhTotal;
				strkWhTop				=	_strkWhTop;
				strkvarhTop				=	_strkvarhTop;
				strRekWhTop				=	_strRekWhTop;
				strRekvarhTop			=	_strRekvarhTop;
				strkWhPeak				=	_strkWhPeak;
				strkvarhPeak			=	_strkvarhPeak;
				strRekWhPeak			=	_strRekWhPeak;
				strRekvarhPeak			=	_strRekvarhPeak;
				strkWhFlat				=	_strkWhFlat;
				strkvarhFlat			=	_strkvarhFlat;
				strRekWhFlat			=	_strRekWhFlat;
				strRekvarhFlat			=	_strRekvarhFlat;
				strkWhValley			=	_strkWhValley;
				strkvarhValley			=	_strkvarhValley;
				strRekWhValley			=	_strRekWhValley;
				strRekvarhValley		=	_strRekvarhValley;
				strMaxkWhTotal			=	_strMaxkWhTotal;
				strMaxkvarhTotal		=	_strMaxkvarhTotal;
				strMaxRekWhTotal		=	_strMaxRekWhTotal;
				strMaxRekvarhTotal		=	_strMaxRekvarhTotal;
				strMaxkWhTop			=	_strMaxkWhTop;
				strMaxkvarhTop			=	_strMaxkvarhTop;
				strMaxRekWhTop			=	_strMaxRekWhTop;
				strMaxRekvarhTop		=	_strMaxRekvarhTop;
				strMaxkWhPeak			=	_strMaxkWhPeak;
				strMaxkvarhPeak			=	_strMaxkvarhPeak;
				strMaxRekWhPeak			=	_strMaxRekWhPeak;
				strMaxRekvarhPeak		=	_strMaxRekvarhPeak;
				strMaxkWhFlat			=	_strMaxkWhFlat;
				strMaxkvarhFlat			=	_strMaxkvarhFlat;
				strMaxRekWhFlat			=	_strMaxRekWhFlat;
				strMaxRekvarhFlat		=	_strMaxRekvarhFlat;
				strMaxkWhValley			=	_strMaxkWhValley;
				strMaxkvarhValley		=	_strMaxkvarhValley;
				strMaxRekWhValley		=	_strMaxRekWhValley;
				strMaxRekvarhValley		=	_strMaxRekvarhValley;
				strMaxkWhTotalTime		=	_strMaxkWhTotalTime;
				strMaxkvarhTotalTime	=	_strMaxkvarhTotalTime;
				strMaxRekWhTotalTime	=	_strMaxRekWhTotalTime;
				strMaxRekvarhTotalTime	=	_strMaxRekvarhTotalTime;
				strMaxkWhTopTime		=	_strMaxkWhTopTime;
				strMaxkvarhTopTime		=	_strMaxkvarhTopTime;
				strMaxRekWhTopTime		=	_strMaxRekWhTopTime;
				strMaxRekvarhTopTime	=	_strMaxRekvarhTopTime;
				strMaxkWhPeakTime		=	_strMaxkWhPeakTime;
				strMaxkvarhPeakTime		=	_strMaxkvarhPeakTime;
				strMaxRekWhPeakTime		=	_strMaxRekWhPeakTime;
				strMaxRekvarhPeakTime	=	_strMaxRekvarhPeakTime;
				strMaxkWhFlatTime		=	_strMaxkWhFlatTime;
				strMaxkvarhFlatTime		=	_strMaxkvarhFlatTime;
				strMaxRekWhFlatTime		=	_strMaxRekWhFlatTime;
				strMaxRekvarhFlatTime	=	_strMaxRekvarhFlatTime;
				strMaxkWhValleyTime		=	_strMaxkWhValleyTime;
				strMaxkvarhValleyTime	=	_strMaxkvarhValleyTime;
				strMaxRekWhValleyTime	=	_strMaxRekWhValleyTime;
				strMaxRekvarhValleyTime	=	_strMaxRekvarhValleyTime;
			}
		}

		#endregion

		

		#region 公共类

		/// <summary>
		/// Result of ExplainCommReadParameter: three channel entries of type, dotted address text
		/// and port, then SMS field, gateway, APN, city code and concentrator address.
		/// </summary>
		public class CommunicationParameter
		{
			//通道参数1
			public int		iChannelType=0;
			public string	strIP="";
			public int		iPort;

			//通道参数2
			public int		iChannelType1=0;
			public string	strIP1="";
			public int		iPort1;

			//通道参数3
			public int		iChannelType2=0;
			public string	strIP2="";
			public int		iPort2;

			public string	strSMSCenter="";
			public string	strGateIP="";
			public int		iGatePort=0;
			/// <summary>
			/// Has no initializer, unlike the other strings, but the only constructor always
			/// assigns it.
			/// </summary>
			public string	strAPN;
			public string	strCityCode="";
			public string	strConcenAddress="";
			
			/// <summary>
			/// The parameters are named CommunicationType while the fields are named ChannelType;
			/// they are matched by position, _iCommunicationType to iChannelType and so on.
			/// </summary>
			public CommunicationParameter(
				int	_iCommunicationType,string	_strIP,int	_iPort,
				int	_iCommunicationType1,string	_strIP1,int	_iPort1,
				int	_iCommunicationType2,string	_strIP2,int	_iPort2,
				string	_strSMSCenter,string	_strGateIP,int	_iGatePort,string	_strAPN,
				string _strCityCode,string _strConcenAddress)
			{
				iChannelType			=	_iCommunicationType;
				strIP			=	_strIP;
				iPort			=	_iPort;
				iChannelType1	=	_iCommunicationType1;
				strIP1			=	_strIP1;
				iPort1			=	_iPort1;
				iChannelType2	=	_iCommunicationType2;
				strIP2			=	_strIP2;
				iPort2			=	_iPort2;
				strSMSCenter	=	_strSMSCenter;
				strGateIP		=	_strGateIP;
				iGatePort		=	_iGatePort;
				strAPN			=	_strAPN;
				strCityCode		=	_strCityCode;
				strConcenAddress=	_strConcenAddress;
			}
		}

		/// <summary>
		/// Result of ExplainMeterReadParameter: iSerialIndex echoes the iSerial argument and
		/// iMeterIndex holds the shifted bit-map value. The -1 and 1 initializers never survive,
		/// because the only constructor sets every field.
		/// </summary>
		public class MeterParameter
		{
			public int		iSerialIndex=-1;
			public int		iMeterIndex=-1;

			public int		iEnable=1;
			public int		iAttribute=1;
			public string	strAddress="";
			public int		iProtocol=0;
			public int		iSerialPort=0;
			public int		iBoundRate=0;
			public int		iConnectMode=1;
			public int		iCt=0;
			public int		iPt=0;
			public int		iRatingVolt=0;
			public float	fRatingCurrent=0;
			public float	fDeclareCapacity=0;
			public float	fCapacity=0;
			public float	fUnbalanceCurrentLimit=0;
			public float	fUnbalanceCurrentRestoreLimit=0;
			public float	fEligibilityCurrentMaxValue=0;
			public float	fEligibilityCurrentMinValue=0;
			public float	fCurrentOutloadRate=0;
			public float	fkvarOutRedeemFactor=0;
			public float	fkvarOutRedeemRestoreFactor=0;
			public float	fkvarOweRedeemFactor=0;
			public float	fkvarOweRedeemRestoreFactor=0;
			public string	strResult="";

			public MeterParameter(
				int	_iSerialIndex,int	_iMeterIndex,int	_iEnable,int	_iAttribute,string	_strAddress,
				int	_iProtocol,int	_iSerialPort,int	_iBoundRate,int	_iConnectMode,int	_iCt,int	_iPt,
				int	_iRatingVolt,float	_fRatingCurrent,float	_fDeclareCapacity,float	_fCapacity,float	_fUnbalanceCurrentLimit,
				float	_fUnbalanceCurrentRestoreLimit,float	_fEligibilityCurrentMaxValue,float	_fEligibilityCurrentMinValue,float	_fCurrentOutloadRate,float	_fkvarOutRedeemFactor,
				float	_fkvarOutRedeemRestoreFactor,float	_fkvarOweRedeemFactor,float	_fkvarOweRedeemRestoreFactor,string	_strResult
				)
			{
				iSerialIndex			=	_iSerialIndex;
				iMeterIndex				=	_iMeterIndex;
				iEnable					=	_iEnable;
				iAttribute				=	_iAttribute;
				strAddress				=	_strAddress;
				iProtocol				=	_iProtocol;
				iSerialPort				=	_iSerialPort;
				iBoundRate				=	_iBoundRate;
				iConnectMode			=	_iConnectMode;
				iCt						=	_iCt;
				iPt						=	_iPt;
				iRatingVolt				=	_iRatingVolt;
				fRatingCurrent			=	_fRatingCurrent;
				fDeclareCapacity		=	_fDeclareCapacity;
				fCapacity				=	_fCapacity;
				fUnbalanceCurrentLimit	=	_fUnbalanceCurrentLimit;
				fUnbalanceCurrentRestoreLimit=	_fUnbalanceCurrentRestoreLimit;
				fEligibilityCurrentMaxValue=	_fEligibilityCurrentMaxValue;
				fEligibilityCurrentMinValue=	_fEligibilityCurrentMinValue;
				fCurrentOutloadRate		=	_fCurrentOutloadRate;
				fkvarOutRedeemFactor	=	_fkvarOutRedeemFactor;
				fkvarOutRedeemRestoreFactor=	_fkvarOutRedeemRestoreFactor;
				fkvarOweRedeemFactor	=	_fkvarOweRedeemFactor;
				fkvarOweRedeemRestoreFactor=	_fkvarOweRedeemRestoreFactor;
				strResult				=	_strResult;
			}
		}


        /// <summary>
        /// Result of ExplainMeterReadParameter_Tai: the shared meter fields plus serial format,
        /// account and decoded password text; as in MeterParameter the constructor overwrites every
        /// initializer.
        /// </summary>
        public class MeterParameter_Tai
        {
            public int iSerialIndex = -1;
            public int iMeterIndex = -1;

            public int iEnable = 1;
            public int iAttribute = 1;
            public string strAddress = "";
            public int iProtocol = 0;
            public int iSerialPort = 0;
            public int iBoundRate = 0;
            public int iConnectMode = 1;
            public int iRatingVolt = 0;
            public float fRatingCurrent = 0;
            public float fUnbalanceCurrentLimit = 0;
            public float fUnbalanceCurrentRestoreLimit = 0;
            public float fCurrentOutloadRate = 0;
            public int iVerifyBit = 0;
            public int iDataBit = 0;
            public int iStopBit = 0;
            public string strUserAccount = "";
            public string strPassword = "";
            public string strResult = "";

            public MeterParameter_Tai(
                int _iSerialIndex, int _iMeterIndex, int _iEnable, int _iAttribute, string _strAddress,
                int _iProtocol, int _iSerialPort, int _iBoundRate, int _iConnectMode,
                int _iRatingVolt, float _fRatingCurrent, float _fUnbalanceCurrentLimit,
                float _fUnbalanceCurrentRestoreLimit, float _fCurrentOutloadRate,
                int _iVerifyBit, int _iDataBit, int _iStopBit, string _strUserAccount, string _strPassword, string _strResult
                )
            {
                iSerialIndex = _iSerialIndex;
                iMeterIndex = _iMeterIndex;
                iEnable = _iEnable;
                iAttribute = _iAttribute;
                strAddress = _strAddress;
                iProtocol = _iProtocol;
                iSerialPort = _iSerialPort;
                iBoundRate = _iBoundRate;
                iConnectMode = _iConnectMode;
                iRatingVolt = _iRatingVolt;
                fRatingCurrent = _fRatingCurrent;
                fUnbalanceCurrentLimit = _fUnbalanceCurrentLimit;
                fUnbalanceCurrentRestoreLimit = _fUnbalanceCurrentRestoreLimit;
                fCurrentOutloadRate = _fCurrentOutloadRate;
                iVerifyBit =_iVerifyBit;
                iDataBit =_iDataBit;
                iStopBit =_iStopBit;
                strUserAccount = _strUserAccount;
                strPassword =_strPassword;
                strResult = _strResult;
            }
        }


		/// <summary>
		/// Holds the flag string from ExplainAlarmReadParameter, 128 '0' or '1' characters for a
		/// full frame.
		/// </summary>
		public class AlarmParameter
		{
			public string strFlag="";

			public AlarmParameter(string _strFlag)
			{
				strFlag=_strFlag;
			}

			/// <summary>
			/// index counts from 1: IsAlarm(1) reads character 0, bit 0 of byte 21, and IsAlarm(9)
			/// reads bit 0 of byte 22. Values below 1 or past the string's length make Substring
			/// throw ArgumentOutOfRangeException.
			/// </summary>
			public bool IsAlarm(int index)
			{
				if(strFlag.Substring(index-1,1) == "1")
					return true;
				else
					return false;
			}
		}


        /// <summary>
        /// Result of ExplainOntimeReadParameter: the decoded terminal time and message 177.
        /// </summary>
        public class OntimeParameter
        {
            public DateTime dtTime;
            public string strResult;

            public OntimeParameter(DateTime _dtTime, string _strResult)
            {
                dtTime = _dtTime;
                strResult = _strResult;
            }
        }
		#endregion

	}
}
