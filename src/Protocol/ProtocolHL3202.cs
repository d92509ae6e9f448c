/*
 * Builds outgoing request frames as byte arrays for a concentrator addressed by an eight-character
 * string. Every public builder writes into a fresh 256-byte buffer with a running Index: 0x68,
 * four address bytes made by CommonClass.ConvertAscciiToByte, a control byte, 0x21, a second 0x68,
 * a method-specific body, a CommonClass.CheckSum byte and 0x16. It then copies the first Index
 * bytes into an array of exactly that size. The builders keep no fields, share no state and need
 * no call order; only MakeFrame_RelayCommand calls the private PortAndRate helper.
 */
using System;

namespace CommClientClassLibrary.Protocol
{
    /// <summary>
    /// 规范645协议
    /// </summary>
    public class ProtocolHL3202
    {
        /// <summary>
        /// 读通讯参数
        /// </summary>
        public byte[] MakeFrame_ReadCommPara(string strConcenAddress)
        {
            // Produces a 37-byte frame: control 0x0D; after the second 0x68, the bytes 0x01,
            // command 0x18 and the field 0x00 0x01; then seven zero bytes and eight pairs, 0x10
            // 0x80 through 0x17 0x80.
            int Index = 0;
            // A scratch buffer of 256 bytes, far larger than any fixed body here; only the relay
            // builder's variable body can approach its end.
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            // The address needs at least eight characters, or Substring throws
            // ArgumentOutOfRangeException. Characters 0-1 and 2-3 are converted in order, but 4-5
            // and 6-7 are swapped, so "12345678" feeds the converter "12", "34", "78", "56".
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            // For the second group, its last two characters go out before its first two.
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x18;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;

            // This is the seventh zero byte; each pair below writes its varying byte before 0x80.
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x10;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x11;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x12;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x13;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x14;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x15;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x16;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = 0x17;
            frame_data[Index++] = 0x80;

            // Written only after the whole body, so the checksum can cover it. CheckSum receives
            // the full 256-byte length, and every byte from Index onward is still zero from
            // allocation.
            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            // Copies just the used prefix, 37 bytes here, so callers get an array whose Length is
            // the frame size rather than 256.
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        public byte[] MakeFrame_ReadMeterPara(string strConcenAddress, int iMeterSerial)
        {
            // Produces a 65-byte frame: control 0x8D, command 0x34, a high byte 0x00 and a low
            // byte derived from iMeterSerial, then eight zero bytes and the run of 0x89 pairs.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            // Same address mapping as in MakeFrame_ReadCommPara, including the swap of the second
            // group.
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x8D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x34;
            //数据长度H
            frame_data[Index++] = 0x00;
            //数据长度L
            int iCount = iMeterSerial;
            // Raises 2 to the power iMeterSerial by repeated doubling: 0 gives 1, 3 gives 8 and 7
            // gives 128. A negative value skips the loop and gives 1. A value of 8 or more gives
            // 256 or above, and the byte cast keeps only the low eight bits, so 8 becomes 0.
            iMeterSerial = 1;
            for (int i = 0; i < iCount; i++)
                iMeterSerial *= 2;
            frame_data[Index++] = (byte)iMeterSerial;

            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;

            // Taking the last of the eight zeros as the first low byte, the run reads as 22 pairs
            // of a low byte followed by 0x89, from 0x00 up to 0x29. This is the same low-first
            // shape as the 0x80 pairs in MakeFrame_ReadCommPara.
            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x01;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x02;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x03;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x04;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x05;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x10;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x11;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x12;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x13;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x14;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x15;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x16;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x21;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x22;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x23;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x24;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x25;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x26;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x27;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x28;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x29;

            // This 0x89 completes the pair begun by 0x29, which makes the frame 63 bytes before
            // the checksum.
            frame_data[Index++] = 0x89;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        public byte[] MakeFrame_ReadMeterPara_Tai(string strConcenAddress, int iMeterSerial)
        {
            // Same layout as MakeFrame_ReadMeterPara except for command 0x2A and a shorter run of
            // 17 low-byte/0x89 pairs (0x00 to 0x35, with gaps), giving a 55-byte frame.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x8D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x2A;
            //数据长度H
            frame_data[Index++] = 0x00;
            //数据长度L
            int iCount = iMeterSerial;
            // Same doubling as in MakeFrame_ReadMeterPara: iMeterSerial 5 gives 32, and 8 or more
            // is cut to 0 by the byte cast.
            iMeterSerial = 1;
            for (int i = 0; i < iCount; i++)
                iMeterSerial *= 2;
            frame_data[Index++] = (byte)iMeterSerial;

            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x01;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x02;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x03;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x04;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x05;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x10;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x13;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x14;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x21;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x22;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x25;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x30;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x31;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x32;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x34;

            frame_data[Index++] = 0x89;
            frame_data[Index++] = 0x35;

            // Completes the 0x35 pair just before the checksum.
            frame_data[Index++] = 0x89;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        public byte[] MakeFrame_ReadAlarm(string strConcenAddress)
        {

            // Produces a 23-byte frame: control 0x0D, command 0x0A, field 0x00 0x01, seven zeros
            // and the single pair 0x33 0x80.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x0A;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x33;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        //读蓄电池电压
        public byte[] MackFrame_ReadTime(string strConcenAddress)
        {
            // Identical to MakeFrame_ReadAlarm byte for byte except that the pair is 0x30 0x80;
            // the frame is still 23 bytes.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x0A;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据

            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x30;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }
        //读环境温度
        public byte[] MackFrame_Power(string strConcenAddress)
        {
            // Identical to MakeFrame_ReadAlarm except for the pair 0x44 0x80; the frame is still
            // 23 bytes.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x0A;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x44;
            frame_data[Index++] = 0x80;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

     

        public byte[] MackFrame_StopPower(string strConcenAddress)
        {
            // Produces a 31-byte frame with control 0x0D and command 0x12: seven zeros, then 0x64
            // 0x80, then four pairs 0x10 0x82 through 0x13 0x82.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x12;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x64;
            frame_data[Index++] = 0x80;


            frame_data[Index++] = 0x10;
            frame_data[Index++] = 0x82;

            frame_data[Index++] = 0x11;
            frame_data[Index++] = 0x82;

            frame_data[Index++] = 0x12;
            frame_data[Index++] = 0x82;

            frame_data[Index++] = 0x13;
            frame_data[Index++] = 0x82;

            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        public byte[] MakeFrame_ReadData(string strConcenAddress,int iMeterSerial)
        {
            // Produces a 33-byte frame with control 0x8D, as in the meter-parameter builders, and
            // command 0x14. After the field 0x00 0x01 and seven zeros come six pairs, 0x11, 0x12,
            // 0x13, 0x21, 0x22 and 0x23, each followed by 0xb6.
            int Index = 0;
            byte[] frame_data = new byte[256];

            //68H
            frame_data[Index++] = 0x68;
            //A1 A2 A3 A4 A5 A6
            string strTmp1 = strConcenAddress.Substring(0, 4);
            // Same address mapping and eight-character minimum as in MakeFrame_ReadCommPara.
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            //控制码
            frame_data[Index++] = 0x8D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //68H
            frame_data[Index++] = 0x68;
            //CA3
            frame_data[Index++] = 0x01;
            //命令代码
            frame_data[Index++] = 0x14;
            //数据长度HL
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x01;
            //数据
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;
            frame_data[Index++] = 0x00;

            frame_data[Index++] = 0x11;
            frame_data[Index++] = 0xb6;

            frame_data[Index++] = 0x12;
            frame_data[Index++] = 0xb6;

            frame_data[Index++] = 0x13;
            frame_data[Index++] = 0xb6;

            frame_data[Index++] = 0x21;
            frame_data[Index++] = 0xb6;

            frame_data[Index++] = 0x22;
            frame_data[Index++] = 0xb6;

            frame_data[Index++] = 0x23;
            frame_data[Index++] = 0xb6;


            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length); ;
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            for (int k = 0; k < Index; k++)
                bTmp[k] = frame_data[k];

            return bTmp;
        }

        /// <summary>
        /// 建立中继路由协议
        /// </summary>
        /// <param name="strConcenAddress"></param>
        /// <param name="iPort">485端口</param>
        /// <param name="iRate">波特率</param>
        /// <param name="iTimeout">时间</param>
        /// <param name="iFeatureWords">特征字</param>
        /// <param name="iInterceptionStart">截取帧起始字节</param>
        /// <param name="nInterceptionLen">截取帧字节数</param>
        /// <param name="bCommand">预抄读协议</param>
        /// <returns>数据</returns>
        public byte[] MakeFrame_RelayCommand(string strConcenAddress, int iPort, int iRate, int iTimeout,
            byte iFeatureWords, int iInterceptionStart, int nInterceptionLen, byte[] bCommand)
        {
            // Unlike the fixed builders, this one has a variable-length body and fills its own
            // length field. After the shared prefix come 0x00 and a two-byte length slot, then the
            // port/rate byte, the timeout, the feature byte, and the interception start and
            // length, each little-endian. The frame ends with bCommand copied verbatim.
            int Index = 0;
            byte[] frame_data = new byte[256];
            //帧头
            frame_data[Index++] = 0x68;
            //地址
            string strTmp1 = strConcenAddress.Substring(0, 4);
            // Same address mapping as the other builders; a string shorter than eight characters
            // throws here.
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(0, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp1.Substring(2, 2));
            string strTmp2 = strConcenAddress.Substring(4, 4);
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(2, 2));
            frame_data[Index++] = CommonClass.ConvertAscciiToByte(strTmp2.Substring(0, 2));
            frame_data[Index++] = 0x0D;
            //数据区长度
            frame_data[Index++] = 0x21;
            //命令帧
            frame_data[Index++] = 0x68;
            frame_data[Index++] = 0x00; //启动帧
            // Skips bytes 9 and 10, which stay zero until the body length is known and written
            // back below.
            Index += 2;
            // One byte that merges port and baud rate; see PortAndRate.
            frame_data[Index++] = PortAndRate(iPort, iRate);
            // Only the low eight bits survive the cast, so a timeout of 300 is sent as 44.
            frame_data[Index++] = (byte)iTimeout;
            frame_data[Index++] = iFeatureWords;
            // Low byte first: 300 gives 0x2C, then 0x01. Values above 65535 lose bits, because the
            // high-byte cast keeps only the low eight bits of value/256, so 70000 sends 17 as its
            // high byte.
            frame_data[Index++] = (byte)(iInterceptionStart % 256);
            frame_data[Index++] = (byte)(iInterceptionStart / 256);
            frame_data[Index++] = (byte)(nInterceptionLen % 256);
            frame_data[Index++] = (byte)(nInterceptionLen / 256);
            // bCommand must not be null. The command starts at offset 18 and two closing bytes
            // follow it, so a command longer than 236 bytes overruns the 256-byte buffer and
            // throws IndexOutOfRangeException.
            for (int i = 0; i < bCommand.Length; i++)
                frame_data[Index++] = bCommand[i];


            // Counts the bytes from offset 11 to the end of the command, which is 7 +
            // bCommand.Length. A 5-byte command gives 12, stored as 0x0C at offset 9 and 0x00 at
            // offset 10.
            int length = Index - 11;
            frame_data[9] = (byte)(length % 256);
            frame_data[10] = (byte)(length / 256);

            //校验
            frame_data[Index++] = CommonClass.CheckSum(frame_data, frame_data.Length);
            frame_data[Index++] = 0x16;

            //压缩
            byte[] bTmp = new byte[Index];
            // Same trim as the other builders; a 5-byte command yields a 25-byte frame.
            for (int k = 0; k < Index; k++)
            {
                bTmp[k] = frame_data[k];
            }

            return bTmp;
        }

        /// <summary>
        /// 端口和波特率合成到1个字段里
        /// </summary>
        /// <param name="Port">端口</param>
        /// <param name="Rate">波特率</param>
        /// <returns>端口和波特率</returns>
        static byte PortAndRate(int Port, int Rate)
        {
            // Maps a baud rate to a single bit, from 300 as 0x04 up through 9600 as 0x80, and adds
            // the port number. For example, port 1 at 2400 gives 0x21, and port 2 at 9600 gives
            // 0x82.
            int[] Rates = { 300, 600, 1200, 2400, 4800, 9600 };
            byte[] Bytes = { 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };

            int index;
            // Linear search; if no rate matches, index ends equal to Rates.Length.
            for (index = 0; index < Rates.Length; index++)
            {
                if (Rates[index] == Rate)
                {
                    break;
                }
            }
            //表中没有的波特率：不设波特率位，只有端口
            if (index == Rates.Length) return (byte)Port;

            // Bytes is a new local array on every call, so this change never carries into later
            // calls. Rate bits start at 0x04, so ports 0 to 3 stay in the two low bits, while
            // larger ports add into the rate bits.
            Bytes[index] += (byte)(Port);

            return Bytes[index];
        }
    }
}
