/*
 * Wraps outgoing payloads in HL frames and pulls payloads out of received buffers for one
 * concentrator whose ID is fixed at construction. MakeFrame writes the 0x66 markers, a doubled
 * little-endian length, the ID bytes, a checksum and a closing 0x17. ParseFrame locates a 0x66
 * header and copies the payload that starts 15 bytes past it.
 */
#region Using directives

using System;

#endregion

namespace CommClientClassLibrary.Protocol
{
    /// <summary>
    /// HL 电能集中表通讯协议基类
    /// </summary>
    public class ProtocolHL
    {
        /// <summary>
        /// 标志字符
        /// </summary>
        private int _HlFrameHeaderIndex;

        /// <summary>
        /// 数据域长度
        /// </summary>
        private int _HLLength;

        /// <summary>
        /// C 控制字
        /// </summary>
        private byte _CallType;

        /// <summary>
        /// 用户地址域集中器ID 
        /// </summary>
        private string _CONCEN_ID;

        /// <summary>
        /// 应用类型代码
        /// </summary>
        private byte _CallMode;

        /// <summary>
        /// The error word.（错误字）
        /// </summary>
        private byte _ErrorWord;

        /// <summary>
        /// 通讯协议类构造函数
        /// </summary>
        /// <param name="CONCEN_ID">集中器ID</param>
        public ProtocolHL(string CONCEN_ID)
        {
            _CONCEN_ID = CONCEN_ID;
        }

        
        /// <summary>
        /// 组织HL协议数据
        /// </summary>
        /// <param name="SendData">数据区域</param>
        public byte[] MakeFrame(byte[] SendData)
        {
            //包头长度
            int iPacketPos = 0;

            //缓冲区
            byte[] szPacket = new byte[1024];

            //第一字节
            szPacket[iPacketPos++] = 0x66;

            //第二字节
            szPacket[iPacketPos++] = (byte)(SendData.Length % 256);
            // The length is written twice, low byte first each time, so a 300-byte payload gives
            // 0x2C, 0x01, 0x2C, 0x01.
            szPacket[iPacketPos++] = (byte)(SendData.Length / 256);
            szPacket[iPacketPos++] = (byte)(SendData.Length % 256);
            szPacket[iPacketPos++] = (byte)(SendData.Length / 256);

            //第六个字节
            szPacket[iPacketPos++] = 0x66;

            //第七字节
            szPacket[iPacketPos++] = 20;

            //带入集中器ID
            byte[] b = CommonClass.MakeStringToBytes(_CONCEN_ID);
            // A null from MakeStringToBytes makes the whole frame null, so callers must check the
            // result before sending.
            if(b == null) return null;
            //将数据copy到集中器缓冲中
            b.CopyTo(szPacket, iPacketPos);
            iPacketPos += b.Length;

            //第十二个字节
            szPacket[iPacketPos++] = 0x02;
           
            for (int i = 0; i < SendData.Length; i++)
            {
                szPacket[iPacketPos++] = SendData[i];
            }

            //生成数据
            byte[] SendDataString = new byte[1042];

            //生成校验字节
            for (int i = 6; i < szPacket.Length; i++)
            {
                // The checksum input is a 1042-byte copy. Indexes 0–5 stay zero and indexes 6–1023
                // come from the 1024-byte buffer, so the sum covers everything from the byte after
                // the second 0x66 through the payload, plus trailing zero slots.
                SendDataString[i] = szPacket[i];
            }

            szPacket[iPacketPos++] = CommonClass.CheckSum(SendDataString, SendDataString.Length);

            szPacket[iPacketPos] = 0x17;


            //缓冲区
            byte[] bSendPacket = new byte[iPacketPos + 1];
            // The returned array is trimmed to the real frame length and includes the checksum and
            // the closing 0x17.
            for (int i = 0; i <= iPacketPos; i++)
            {
                bSendPacket[i] = szPacket[i];
            }

            return bSendPacket;
        }
        public int ParseFrame(byte[] SendData, byte[] Data)
        {
            // Scans to the first 0x66 and requires a second 0x66 five bytes later; otherwise it
            // returns -1.
            int iHNum = 0;

            while (iHNum < SendData.Length && SendData[iHNum] != (byte)0x66) iHNum++;

            //不足或出错返回
            if (iHNum + 5 >= SendData.Length || SendData[iHNum + 5] != (byte)0x66) return -1;

            //帧长
            int iFrameLen = SendData[iHNum + 1] + SendData[iHNum + 2] * 256;

            //帧不完整或缓冲区不足返回
            if (iHNum + 15 + iFrameLen > SendData.Length || iFrameLen > Data.Length) return -1;

            // The payload starts 15 bytes after the header. For example, a header at index 2 with
            // length 10 needs 27 buffer bytes, copies indexes 17–26 into Data and returns 10.
            iHNum = iHNum + 15;

            for (int i = 0; i < iFrameLen; i++) Data[i] = SendData[iHNum + i];

            return iFrameLen;
        }
    }
}
