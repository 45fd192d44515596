/*
 * Small static helpers used around bill handling: building timestamped XML file names, mapping
 * drug category labels to codes, and listing ID card types by code.
 */
using DrugSupervise.FrameWorkControl;
using DrugSupervise.BLL;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DrugSupervise
{
    public class Common
    {
        /// <summary>
        /// 获取进销存XML文件的指定命名格式
        /// </summary>
        /// <param name="inOutTypeEnum">进销存类型</param>
        /// <param name="billNumber">单据号码</param>
        /// <returns></returns>
        public static string GetXmlFileName(InOutTypeEnum inOutTypeEnum, string billNumber)
        {
            // 18 digits down to ten-thousandths of a second; the name is "PC_" + enum name + bill
            // number + ".xml-" + timestamp + ".xml", so two calls within one tick give the same
            // name.
            string strDateTime = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
            return "PC_" + inOutTypeEnum + billNumber + ".xml-" + strDateTime + ".xml";
        }

        public static string GetPhysicType(string type)
        {
            switch (type)
            {
                case "普通药品":
                    return "3";
                case "特殊药品原料药":
                    return "1";
                case "特殊药品制剂":
                    return "2";
            }
            // Unlisted text, including codes already in numeric form, comes back unchanged; null
            // matches no case and returns null.
            return type;
        }

        public static Dictionary<string, string> GetCardType
        {
            get
            {
                // A new dictionary is built on every read, so callers may change it freely; codes
                // 7 and 8 are not defined.
                return new Dictionary<string, string>(){
                     { "1", "身份证"},
                     { "2", "护照"},
                     { "3", "军官证"},
                     { "4", "医保卡"},
                     { "5", "接种卡"},
                     { "6", "学生证"},
                     { "9", "其他"}
             };
            }
        }
    }
}
