/*
 * Finds this machine's public IP and calls a remote HTTP handler using GET requests. GetInternetIP
 * tries four lookups in a fixed order and moves to the next one whenever the current one returns
 * an empty string. Service calls build a query of the form "?method=X&action=Y", then append the
 * "&key=value" pairs that GetParams produces. They send it through DoGet, which catches every
 * failure and returns an empty string. DoAction, GetString and GetInt then turn that text into a
 * Result, a raw string or an int.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime;
using System.Text;

namespace DrugSupervise.AppCode
{
  public class GetHelper
  {
    /// <summary>
    /// DoGet uses this to decode service replies.
    /// </summary>
    private static Encoding encoding = Encoding.GetEncoding("UTF-8");
    public static string serviceAddr = "http://ip.belraria.example/Ashx/IpWaiterService.ashx";
    private static string appName = "DrugManager";

    /// <summary>
    /// Each fallback runs only when the previous lookup returned ""; if all four fail, the result
    /// is "".
    /// </summary>
    public static string GetInternetIP()
    {
     
      string str = GetIP_selreza();
      if (str == "")
      {
        str = GetIP_belraria();
      }

      if (str == "")
      {
        str = GetIP_IP138();
      }

      if (str == "")
      {
        str = GetIP_galvania();
      }

      return str;

    }
  
    /// <summary>
    /// Goes through GetString, so any network failure comes back as "" and GetInternetIP moves on
    /// to the next lookup.
    /// </summary>
    public static string GetIP_selreza()
    {
      return GetString("GetUserInternetIP", "");
    }
        
    /// <summary>
    /// Any exception, including a failed connection, leaves result as "". The body is returned
    /// as-is, without trimming.
    /// </summary>
    public static string GetIP_belraria()
    {
      string result = "";
      try
      {
        WebClient wc = new WebClient();
        Stream s = wc.OpenRead("http://www.belraria.example/ashx/GetIP.ashx");
        StreamReader sr = new StreamReader(s);
        result = sr.ReadToEnd();
        sr.Close();
        s.Close();
      }
      catch { }
      return result;
    }    
       
    public static string GetIP_galvania()
    {
      string result = "";
      try
      {
        WebClient wc = new WebClient();
        Stream s = wc.OpenRead("http://www.galvania.example/ashx/GetIP.ashx");
        StreamReader sr = new StreamReader(s);
        result = sr.ReadToEnd();
        sr.Close();
        s.Close();
      }
      catch { }
      return result;
    }
        
    public static string GetIP_IP138()
    {
      string result = "";
      try
      {
        WebRequest wr = WebRequest.Create("http://www.ip138.com/ip2city.asp");
        Stream s = wr.GetResponse().GetResponseStream();
        StreamReader sr = new StreamReader(s, Encoding.Default);
        string all = sr.ReadToEnd();
        int i = all.IndexOf("[") + 1;
        int j = all.IndexOf("]", i);
        result = all.Substring(i, j - i);
        sr.Close();
        s.Close();
      }
      catch { }
      return result;
    }
        
    /// <summary>
    /// Sends the user id and name from Constant, the IpServicePassword app setting and the given ip
    /// under the action WriteUserInternetIP.
    /// </summary>
    public static Result WriteUserIP(string ip)
    {
      Dictionary<string, string> d = new Dictionary<string, string>();
      d.Add("userId", Constant.UserID);
      d.Add("userName", Constant.UserName);
      d.Add("password", ConfigurationManager.AppSettings["IpServicePassword"]);
      d.Add("ip", ip);
      return DoAction("WriteUserInternetIP", d);
    }

    public static Result DoAction(string action, Dictionary<string, string> param)
    {
      return DoAction(action, GetParams(param));
    }

    /// <summary>
    /// DoGet returns "" for any network failure or non-200 reply; that becomes a Result with code
    /// 0. A reply that is not valid JSON for Result also gives code 0, carrying the exception
    /// message.
    /// </summary>
    public static Result DoAction(string action, string param)
    {
      Result result = null;
      try
      {
        string str = GetMethod("DoAction", action, param);
        if (str == "")
          result = new Result(0, "网络不通");
        else
          result = JsonConvert.DeserializeObject<Result>(str);
      }
      catch (Exception ex)
      {
        result = new Result(0, ex.Message);
      }
      return result;
    }

    public static string GetString(string action, Dictionary<string, string> param)
    {
      return GetString(action, GetParams(param));
    }

    public static string GetString(string action, string param)
    {
      try
      {
        return GetMethod("GetString", action, param);
      }
      catch
      {
        return "";
      }
    }

    public static int GetInt(string action, Dictionary<string, string> param)
    {
      return GetInt(action, GetParams(param));
    }

    /// <summary>
    /// TryParse leaves 0 when the reply is empty or not an integer, so 0 also stands for failure.
    /// </summary>
    public static int GetInt(string action, string param)
    {
      int result;
      int.TryParse(GetString(action, param), out result);
      return result;
    }

    /// <summary>
    /// param is appended straight after the action value, so it must already begin with "&amp;", as
    /// GetParams output does.
    /// </summary>
    private static string GetMethod(string Method, string action, string param)
    {
      return DoGet(serviceAddr + "?method=" + Method + "&action=" + action, param);
    }

    private static string GetMethod(string Method, string action, Dictionary<string, string> param)
    {
      return DoGet(serviceAddr + "?method=" + Method + "&action=" + action, param);
    }

    public static string DoGet(string Url, Dictionary<string, string> param)
    {
      return DoGet(Url, GetParams(param));
    }

    /// <summary>
    /// Url and param are joined with no separator between them. Only a 200 response body is read;
    /// other statuses and all exceptions return string.Empty.
    /// </summary>
    public static string DoGet(string Url, string param)
    {
      string result = string.Empty;

      try
      {
        HttpWebRequest request = WebRequest.Create(Url + param) as HttpWebRequest;
        request.Method = "GET";
        request.ContentType = "text/html;charset=UTF-8";
        request.UserAgent = @"Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Win64; x64; Trident/5.0)";

        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        if (response.StatusCode == HttpStatusCode.OK)
        {
          Stream myResponseStream = response.GetResponseStream();
          StreamReader myStreamReader = new StreamReader(myResponseStream, encoding);
          result = myStreamReader.ReadToEnd();
          myStreamReader.Close();
          myResponseStream.Close();
          response.Close();
        }
      }
      catch{}
      return result;
    }

    /// <summary>
    /// Each pair becomes "&amp;key=value", with the value URL-encoded and the key left as-is. For
    /// example, {ip: "a b"} gives "&amp;ip=a+b", and an empty dictionary gives "".
    /// </summary>
    public static string GetParams(Dictionary<string, string> paramValues)
    {
      StringBuilder str = new StringBuilder();
      foreach (var k in paramValues)
      {
        str.Append('&').Append(k.Key).Append('=').Append(WebUtility.UrlEncode(k.Value));
      }

      return str.ToString();
      
    }


  }
}
