/*
 * Reads and writes key=value lines grouped under [section] headers in a text file, using
 * Encoding.Default in both directions. Both methods scan the lines in order and trim each one.
 * They track the current section from header lines and compare section and key names without
 * regard to case. The key is the text before the first '='. Reading never throws: a missing file,
 * a missing entry or any exception returns the caller's default. Writing rewrites the whole file
 * and reports failure only by returning false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// 读写ini配置文件([节] 键=值)
    /// </summary>
    public static class IniFunc
    {
        /// <summary>
        /// 读取ini文件中指定节、键的值,不存在时返回默认值
        /// </summary>
        public static string GetString(string section, string key, string def, string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                    return def;
                // Lines before the first header belong to the section named "".
                string 当前节 = "";
                foreach (string line in File.ReadAllLines(fileName, Encoding.Default))
                {
                    string s = line.Trim();
                    if (s.StartsWith("[") && s.EndsWith("]"))
                    {
                        当前节 = s.Substring(1, s.Length - 2).Trim();
                    }
                    else if (当前节.Equals(section, StringComparison.OrdinalIgnoreCase) && s.Contains("=")
                        && s.Substring(0, s.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The value is everything after the first '=', trimmed, so "k = a=b"
                        // yields "a=b"; the first matching line wins.
                        return s.Substring(s.IndexOf('=') + 1).Trim();
                    }
                }
                return def;
            }
            catch (Exception)
            {
                return def;
            }
        }

        /// <summary>
        /// 写入ini文件中指定节、键的值,节或键不存在时新增
        /// </summary>
        public static bool WriteString(string section, string key, string value, string fileName)
        {
            try
            {
                List<string> lines = new List<string>();
                if (File.Exists(fileName))
                    lines.AddRange(File.ReadAllLines(fileName, Encoding.Default));
                // Holds the index of the matching header and stays -1 until it is found; once it
                // is set, the next header shows that the section has no such key.
                int 节所在行 = -1;
                string 当前节 = "";
                for (int i = 0; i < lines.Count; i++)
                {
                    string s = lines[i].Trim();
                    if (s.StartsWith("[") && s.EndsWith("]"))
                    {
                        if (节所在行 >= 0)
                        {
                            // 节内没有此键,插入到下一节之前
                            lines.Insert(i, key + "=" + value);
                            File.WriteAllLines(fileName, lines.ToArray(), Encoding.Default);
                            return true;
                        }
                        当前节 = s.Substring(1, s.Length - 2).Trim();
                        if (当前节.Equals(section, StringComparison.OrdinalIgnoreCase))
                            节所在行 = i;
                    }
                    else if (节所在行 >= 0 && s.Contains("=")
                        && s.Substring(0, s.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The whole line is replaced, so spacing and the key's letter case take
                        // the caller's form.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(fileName, lines.ToArray(), Encoding.Default);
                        return true;
                    }
                }
                // Reaching here means either the section is absent, so a header and the key are
                // appended, or the section was the last one, so the key appended at the end still
                // falls inside it.
                if (节所在行 < 0)
                    lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
                File.WriteAllLines(fileName, lines.ToArray(), Encoding.Default);
                return true;
            }
            catch (Exception)
            {
                // Any I/O or access error ends up here as false.
                return false;
            }
        }
    }
}
