/*
 * Holds the session identifiers and the cookie container shared across the program; Common.Send
 * attaches Scookie to every request when it is set.
 */
using System.Net;

namespace DrugSupervise.Core
{
    /// <summary>
    /// 单点登录后的会话Cookie
    /// </summary>
    public class ServerCookie
    {
        public static string ssosessionID;

        public static string ticketsessionID;

        /// <summary>
        /// 调用平台服务时带上的Cookie
        /// </summary>
        public static CookieContainer Scookie;
    }
}
