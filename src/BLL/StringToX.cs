/*
 * Converts a string's UTF-8 bytes into a text form chosen by XType, currently Base64 alone.
 */
using System;
using System.Text;

namespace DrugSupervise.BLL
{
    /// <summary>
    /// 字符串转换类型
    /// </summary>
    public enum XType
    {
        Base64
    }

    /// <summary>
    /// 字符串转换
    /// </summary>
    public class StringToX
    {
        /// <summary>
        /// 把字符串(UTF-8)转换为指定编码
        /// </summary>
        public static string ConverStringToX(XType type, string str)
        {
            switch (type)
            {
                case XType.Base64:
                    return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
            }
            // Reached by any XType value without a case, such as an out-of-range integer cast to
            // XType.
            throw new NotSupportedException(type.ToString());
        }
    }
}
