/*
 * Holds shared static values for the program and two routines that find the DrugSupervise.exe
 * installation and rewrite its data1.xml home-page configuration. GetDrugSuperviseFile searches
 * the local Apps\2.0 folder recursively through SearchDir and records the result in
 * DrugSuperviseFile.txt. ResetDataConfig calls it, reads data1.xml beside the exe as JSON, makes
 * sure the button list holds btn122, then copies page size, IC card code and the real-time flag
 * from Setting before writing the file back. The static fields are mutable and have no locking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using DrugSupervise.Entity.Models;
using System.Windows.Documents;
using System.Security.Cryptography;

namespace DrugSupervise.AppCode
{
    public class Constant
    {
        #region Title

        public static string SoftName = "中国药品电子监管网数据交换平台";

        public static string SoftVersion = "15.0827";
        #endregion

        /// <summary>
        /// 接口类型(1:GSP比对接口;2:进销存接口  3:代理商上报接口)
        /// </summary>
        public static string InterfaceType = "1";

        /// <summary>
        /// 操作员ID
        /// </summary>
        public static string UserID = "";

        /// <summary>
        /// 操作员名称
        /// </summary>
        public static string UserName = "";


        /// <summary>
        /// 是否调试状态
        /// </summary>
        public static bool IsDebug = false;

        /// <summary>
        /// 获取Title
        /// </summary>
        /// <param name="title"></param>
        public static string GetTitle(string title)
        {
            // Null and empty titles both give the bare product name; otherwise the title follows a
            // spaced hyphen, e.g. "Login" gives SoftName + " - Login".
            if (string.IsNullOrEmpty(title))
            {
                return Constant.SoftName;
            }
            else
            {
                return Constant.SoftName + " - " + title;
            }
        }

        /// <summary>
        /// 重置首页按钮
        /// </summary>
        public static void ResetDataConfig()
        {
            // data1.xml lives beside the located DrugSupervise.exe. If none is found there is no
            // home page to reset.
            string drugSuperviseFile = GetDrugSuperviseFile();
            if (drugSuperviseFile == "")
            {
                return;
            }
            var dataConfigPath = Path.GetDirectoryName(drugSuperviseFile) + @"\data1.xml";
            DataConfig dataConfig = null;
            string dataConfigText = "";
            // The file holds JSON despite its .xml name; a missing, empty or unparsable file
            // leaves dataConfig null, because parse errors are swallowed, and that case builds a
            // fresh configuration below.
            if (File.Exists(dataConfigPath))
            {
                dataConfigText = File.ReadAllText(dataConfigPath);
                try
                {

                    if (!string.IsNullOrEmpty(dataConfigText))
                    {
                        dataConfig = JsonConvert.DeserializeObject<DataConfig>(dataConfigText);
                    }
                }
                catch { }
            }
            bool isNew = false;

            if (dataConfig != null)
            {
                if (dataConfig.button != null)
                {
                    // A list that already has btn122 is left alone, and this early return also
                    // skips refreshing pageSize, operIcCode and the other fields below; a list
                    // without it gets btn122 appended at the end, keeping the other buttons in
                    // their order.
                    if (dataConfig.button.Contains("btn122"))
                    {
                        return;
                    }
                    dataConfig.button.Add("btn122");
                }
                else
                {
                    isNew = true;
                }
            }
            else
            {
                isNew = true;
            }

            // Reached when the file was absent or unreadable or had no button list; any other
            // fields read from the file are dropped with the old object.
            if (isNew)
            {
                dataConfig = new DataConfig();
                dataConfig.button = new List<string>();
                dataConfig.button.Add("btn120");
                dataConfig.button.Add("btn121");
                dataConfig.button.Add("btn122");
                dataConfig.button.Add("btnSeparator");
                dataConfig.button.Add("btn71");
                dataConfig.button.Add("btn71");
            }

            // The name only gates this step, and it is the type text that is converted; without a
            // name, entSeqType keeps its value from the file, or its default on a fresh object.
            if (!string.IsNullOrEmpty(Setting.EntSeqName))
            {
                dataConfig.entSeqType = ChineseToPinYin.ToPinYin(Setting.EntSeqType);//企业类型的中文转拼音
            }
            dataConfig.pageSize = Setting.PageSize.ToString();
            dataConfig.operIcCode = Setting.OperIcCode;
            dataConfig.isRealTimeChoose = Setting.IsRealTimeChoose;

            dataConfigText = JsonConvert.SerializeObject(dataConfig);
            // Deleting and then appending amounts to a full overwrite of the file.
            if (File.Exists(dataConfigPath)) //文件已经存在
            {
                File.Delete(dataConfigPath);
            }
            File.AppendAllText(dataConfigPath, dataConfigText);
        }


        #region 获取药品监管配置文件路径

        public static string GetDrugSuperviseFile()
        {
            #region 从APPdata/Apps中寻找监管平台安装程序
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Tries ...\AppData\Local\Apps\2.0 first, then cuts the last path segment to try
            // ...\AppData\Apps\2.0; an empty appDir means neither exists.
            string appDir = localAppData + @"\Apps\2.0";
            if (!Directory.Exists(appDir))
            {
                appDir = localAppData.Remove(localAppData.LastIndexOf("\\")) + @"\Apps\2.0";
                if (!Directory.Exists(appDir))
                {
                    appDir = "";
                }
            }
            if (appDir != "")
            {
                // Errors from SearchDir, such as a folder that cannot be listed, are outside the
                // try below and reach the caller.
                appDir = SearchDir(appDir);
            }
            #endregion

            //将目录写进txt
            try
            {
                // Rewritten, not appended, on every call, so the file holds only the latest
                // result.
                string logFile = AppDomain.CurrentDomain.BaseDirectory + @"\DrugSuperviseFile.txt";
                // Disposed even when no exe was found and GetDirectoryName throws, so the file is
                // not left open against the next call.
                using (StreamWriter sr = new StreamWriter(logFile, false, Encoding.GetEncoding("UTF-8")))
                {
                    sr.WriteLine(Path.GetDirectoryName(appDir));
                }
            }
            catch { }

            // Returns the full path of the exe itself, not its folder, or an empty string when
            // nothing was found.
            return appDir;
        }

        /// <summary>
        /// Depth-first: the exe in the current folder is checked before any subfolder, and
        /// subfolders are visited in the order GetDirectories returns them, so the first hit ends
        /// the search.
        /// </summary>
        private static string SearchDir(string strPath)
        {
            string filename = Path.Combine(strPath, "DrugSupervise.exe");
            if (File.Exists(filename))
            {
                return filename;
            }

            string[] drs = Directory.GetDirectories(strPath);
            for (int i = 0; i < drs.Length; ++i)
            {
                filename = SearchDir(drs[i]);
                if (filename.Length > 0)
                {
                    return filename;
                }
            }
            return "";
        }
        #endregion
    }


}
