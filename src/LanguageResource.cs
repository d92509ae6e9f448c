/*
 * Loads ResFile.xml, with its schema, from the directory of a given path into a DataSet, then
 * returns strings from its ResData table by integer id, reading the column chosen at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CommClientClassLibrary
{ 
    /// <summary>
    /// 操作多语言对应表的类
    /// </summary>
    public class LanguageResource
    {
        DataSet ds = null;//字库
        int index = 1;//当前语言位置
        public LanguageResource(string strFileName, int _LangType)
        {
            index = _LangType;
            string Resfilepath = GetDirectory(strFileName);
            LoadResFromXml(Resfilepath + "ResFile.xml");
        }
        private void LoadResFromXml(string strFileName)//过载方法，导入xml
        {
            ds = new DataSet();
            ds.ReadXml(strFileName, XmlReadMode.ReadSchema);
        }
        public string GetRes(int id)
        {
            int count = ds.Tables["ResData"].Rows.Count;
            for (int i = 0; i < count; i++)
            {
                // Linear scan that parses column 0 of each row as an int; a non-numeric id throws
                // FormatException, and no match returns an empty string.
                if (int.Parse(ds.Tables["ResData"].Rows[i][0].ToString()) == id)
                    return ds.Tables["ResData"].Rows[i][index].ToString();
            }
            return "";
        }

        public string GetDirectory(string strFullName)
        {
            int indexFile = strFullName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (indexFile < 0) return "";//只有文件名：当前目录
            int lengthFilename = strFullName.Length - indexFile;

            // Drops the last separator and all after it, then appends one separator: "a/b/c.xml"
            // gives "a/b/" where '/' is the separator.
            return strFullName.Remove(indexFile, lengthFilename) + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
