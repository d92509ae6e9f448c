/*
 * Provides the small builders shared by the tests: spaced hex text to bytes and back, replies
 * closed with a checksum and 16H, zero-filled replies with chosen bytes set, and the language
 * resource.
 */
using System;
using System.Linq;
using CommClientClassLibrary;

namespace CommClientClassLibrary.Tests
{
    /// <summary>
    /// 测试用的帧工具：十六进制文本与字节的互换，语言资源
    /// </summary>
    static class Frames
    {
        /// <summary>
        /// 由测试程序集所在位置读取随库发布的ResFile.xml
        /// </summary>
        public static LanguageResource Res(int iLangType = 2)
        {
            return new LanguageResource(typeof(Frames).Assembly.Location, iLangType);
        }

        /// <summary>
        /// "68 12 34" 形式的文本转换为字节
        /// </summary>
        public static byte[] Bytes(string strHex)
        {
            // Every token is parsed in base 16, so a token outside 00 to FF throws instead of
            // being cut down.
            return strHex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToByte(s, 16)).ToArray();
        }

        /// <summary>
        /// 字节转换为 "68 12 34" 形式的文本
        /// </summary>
        public static string Hex(byte[] bData)
        {
            // BitConverter writes uppercase pairs joined by dashes; replacing the dashes with
            // spaces gives the same form that Bytes reads.
            return BitConverter.ToString(bData).Replace("-", " ");
        }

        /// <summary>
        /// 在帧内容之后加上累加校验和结束符16H
        /// </summary>
        public static byte[] Reply(string strHex)
        {
            byte[] bData = Bytes(strHex);
            // The checksum covers every byte given, starting from the first 68; for 68 80 90 0F it
            // is 87H.
            return bData.Concat(new[] { CommonClass.CheckSum(bData, bData.Length), (byte)0x16 }).ToArray();
        }

        /// <summary>
        /// 长度为 iLen 的全零应答，按 "下标:值" 写入指定字节
        /// </summary>
        public static byte[] At(int iLen, params (int iIndex, byte bValue)[] items)
        {
            byte[] bData = new byte[iLen];
            // An index past iLen - 1 throws; a later item overwrites an earlier one at the same
            // index.
            foreach (var item in items) bData[item.iIndex] = item.bValue;
            return bData;
        }
    }
}
