/*
 * Posts request objects as JSON to the supervision platform and reads back a JSON reply of
 * retCode, retMessage and retObj. The request class name is appended to Setting.ServerUrl to form
 * the service address, and the session cookies in ServerCookie.Scookie go along. GetEntity
 * deserializes retObj into the caller's type, SaveEntity returns only the outcome, and both go
 * through Send, which turns any failure into retCode "1" instead of throwing.
 */
using DrugSupervise.Core;
using DrugSupervise.Entity.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DrugSupervise.BLL
{
    /// <summary>
    /// 监管平台服务调用
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 调用查询服务，返回retObj
        /// </summary>
        /// <typeparam name="T">retObj的类型</typeparam>
        /// <param name="service">服务请求对象，类名即服务名</param>
        /// <param name="rr">调用结果</param>
        public static T GetEntity<T>(object service, ref ReturnResult rr)
        {
            // Send overwrites rr, so whatever the caller passed in is discarded; retCode is not
            // checked here, only whether retObj is present.
            JObject reply = Send(service, out rr);
            JToken retObj = reply == null ? null : reply["retObj"];
            if (retObj == null || retObj.Type == JTokenType.Null)
            {
                return default(T);
            }
            // Runs outside Send's try, so a retObj whose shape does not fit T throws to the
            // caller.
            return retObj.ToObject<T>();
        }

        /// <summary>
        /// 调用保存服务
        /// </summary>
        /// <param name="service">服务请求对象，类名即服务名</param>
        public static ReturnResult SaveEntity(object service)
        {
            ReturnResult rr;
            Send(service, out rr);
            return rr;
        }

        /// <summary>
        /// 对象序列化为XML(UTF-8)
        /// </summary>
        public static string XmlSerialize(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                }
                // Read only after the writer's using block has disposed it, which flushes the XML
                // into the stream; the encoding writes no byte-order mark, so the string starts
                // with the XML declaration.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// POST服务请求的JSON，带上单点登录的Cookie，读回{retCode, retMessage, retObj}
        /// </summary>
        private static JObject Send(object service, out ReturnResult rr)
        {
            rr = new ReturnResult();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Setting.ServerUrl + service.GetType().Name);
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                // Without a stored session a fresh empty container is used, so the request goes
                // out without cookies.
                request.CookieContainer = ServerCookie.Scookie ?? new CookieContainer();
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(service));
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    JObject reply = JObject.Parse(reader.ReadToEnd());
                    rr.retCode = (string)reply["retCode"];
                    rr.retMessage = (string)reply["retMessage"];
                    return reply;
                }
            }
            catch (Exception ex)
            {
                // Covers network errors, HTTP error statuses raised by GetResponse and unparsable
                // replies alike; the exception message becomes retMessage and callers get a null
                // reply.
                rr.retCode = "1";
                rr.retMessage = ex.Message;
                return null;
            }
        }
    }
}
