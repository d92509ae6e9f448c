/*
 * Builds an HL3203 read-time request for the concentrator address given as the first argument and
 * prints it as hex. When a second argument holds reply bytes as space-separated hex, it turns them
 * into a byte array, explains them with the same client and prints the time with its result text.
 */
using System;
using CommClientClassLibrary;

namespace CommClientExample
{
    /// <summary>
    /// 示例：生成HL3203读时间请求帧，并解析集中器返回的应答帧
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: CommClientExample <address> [\"reply bytes in hex\"]");
                return;
            }
            string strAddress = args[0];
            // Language type 2 selects the English texts; the tests show type 1 giving Chinese.
            LanguageResource res = new LanguageResource(typeof(Program).Assembly.Location, 2);
            HL3203Client client = new HL3203Client(strAddress, "127.0.0.1", 8000, res);

            //读时间请求帧
            byte[] bRequest = client.prototolHL3203.ReadTime(strAddress, "");
            Console.WriteLine("Request:" + CommonClass.GetStringFromBytes(bRequest, bRequest.Length));

            //解析应答帧
            if (args.Length > 1)
            {
                string[] strBytes = args[1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] bReply = new byte[strBytes.Length];
                // Each token goes through GetByteForm16HexChar, which reads at most the first two
                // characters and gives FFH for an empty token, so "1f" becomes 1FH.
                for (int i = 0; i < strBytes.Length; i++) bReply[i] = (byte)CommonClass.GetByteForm16HexChar(strBytes[i]);
                HL3203Client.OntimeParameter time = client.ExplainOntimeReadParameter(bReply);
                Console.WriteLine("Time: " + time.dtTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + time.strResult);
            }
        }
    }
}
