/*
 * Reads and writes key=value pairs grouped under [section] headers in Config.ini beside the
 * executable, through the single shared Instance. Every call rereads the whole file, so edits made
 * outside the program are seen at once, and SetValue rewrites the whole file after changing one
 * line. Section and key names match case-insensitively, and a missing file reads as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrugSupervise.Core
{
    /// <summary>
    /// 程序目录下Config.ini的读写
    /// </summary>
    public class IniHelper
    {
        public static readonly IniHelper Instance = new IniHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini"));

        private readonly string path;

        private IniHelper(string path)
        {
            this.path = path;
        }

        public string GetString(string section, string key)
        {
            List<string> lines = ReadLines();
            int i = FindKey(lines, section, key);
            // Returns the text after the first '=' with surrounding spaces removed, so a line Port
            // = 80 yields 80; a missing key or file yields an empty string.
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public bool GetBool(string section, string key)
        {
            bool value;
            // A failed parse leaves value false, so missing keys and any text other than true or
            // false, in any letter case, read as false.
            bool.TryParse(GetString(section, key), out value);
            return value;
        }

        public void SetValue(string section, string key, object value)
        {
            // Only keeps writes from this process from interleaving; reads do not take the lock.
            lock (this)
            {
                List<string> lines = ReadLines();
                // A found line is replaced whole, so its original spacing becomes key=value, and a
                // null value leaves nothing after '='.
                string line = key + "=" + value;
                int i = FindKey(lines, section, key);
                if (i >= 0)
                {
                    lines[i] = line;
                }
                else
                {
                    int end = lines.FindIndex(l => IsSection(l, section));
                    if (end < 0)
                    {
                        // A missing section is appended at the end of the file, with the key right
                        // after it.
                        lines.Add("[" + section + "]");
                        end = lines.Count;
                    }
                    else
                    {
                        // 插在该节的最后一行之后
                        for (end++; end < lines.Count && !lines[end].TrimStart().StartsWith("["); end++) { }
                    }
                    // For an existing section this lands just before the next header, or at the
                    // end of the file, after any trailing blank lines of the section.
                    lines.Insert(end, line);
                }
                File.WriteAllLines(path, lines, Encoding.UTF8);
            }
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
        }

        private static bool IsSection(string line, string section)
        {
            return string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 节中键所在的行，没有时为-1
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("["))
                {
                    // Any header line resets the flag, so a key matches only between its own
                    // header and the next one; lines before the first header never match.
                    inSection = IsSection(line, section);
                }
                else if (inSection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // With duplicate keys or repeated sections the first matching line wins.
                    return i;
                }
            }
            return -1;
        }
    }
}
