namespace CommClientClassLibrary
{
    /// <summary>
    /// 集中器客户端基类，保存集中器的IP地址和端口
    /// </summary>
    public class BaseClient
    {
        /// <summary>
        /// 集中器IP地址
        /// </summary>
        public string strIP = "";

        /// <summary>
        /// 集中器端口
        /// </summary>
        public int iPort = 0;

        /// <summary>
        /// 客户端基类构造函数
        /// </summary>
        /// <param name="_strIP">集中器IP地址</param>
        /// <param name="_iPort">集中器端口</param>
        public BaseClient(string _strIP, int _iPort)
        {
            // This only stores the endpoint. Nothing here opens a connection, so a bad address or
            // port goes unnoticed at this point.
            strIP = _strIP;
            iPort = _iPort;
        }
    }
}
