/*
 * Writes a list of objects to an Excel workbook file and returns the saved file name. Columns come
 * from public properties that carry a DescriptionAttribute. The description text becomes the
 * header, and each item's property values, as text, fill one row.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace TelteBex.Core.Common
{
    public class ExcelHelper
    {
       /// <param name="filename">name, xlsx|xls</param>
       /// <returns>保存的文件名（上传目录内，带格式扩展名）</returns>
        public static string SaveExcelFile<T>(string filename, string sheetname, string path, List<T> data) where T : class
        {
            IWorkbook workbook = null;

            string mime = string.Empty;
            // The filename argument may carry a format after a comma, e.g. "report,xls" gives mime
            // "xls"; without a comma mime stays empty.
            if (filename.IndexOf(',') > -1)
            {
                mime = filename.Split(',')[1].Trim();
            }

            // Empty or "xlsx" selects the .xlsx workbook; any other text, such as "xls", selects
            // the older .xls workbook.
            if (string.IsNullOrEmpty(mime) || mime.Equals("xlsx"))
            {
                workbook = new XSSFWorkbook();
            }
            else
            {
                workbook = new HSSFWorkbook();
            }
            //创建Sheet表
            ISheet sheet = workbook.CreateSheet(sheetname);
            //创建第0行 也就是标题行
            int i = 0;
            IRow dataRow = sheet.CreateRow(sheet.LastRowNum);
            // The header gets one cell per DescriptionAttribute instance, while data rows get one
            // cell per attributed property, so columns line up only while each property has at
            // most one.
            foreach (PropertyInfo pi in typeof(T).GetProperties())
            {
                object[] objAttrs = pi.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (objAttrs.Length > 0)
                {
                    for (int j = 0; j < objAttrs.Length; j++)
                    {
                        dataRow.CreateCell(i).SetCellValue(((DescriptionAttribute)objAttrs[j]).Description);
                        i++;
                    }
                }
            }
            int rowIndex = sheet.LastRowNum + 1;
            int colIndex = 0;
            foreach (T item in data)
            {
                colIndex = 0;
                dataRow = sheet.CreateRow(rowIndex++);
                // Uses the item's runtime type, so a subclass of T with extra described properties
                // adds cells beyond the header columns.
                foreach (PropertyInfo pi in item.GetType().GetProperties())
                {
                    object[] objAttrs = pi.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if (objAttrs.Length > 0)
                    {
                        // A null property value is written as an empty cell; anything else is
                        // written through ToString.
                        dataRow.CreateCell(colIndex).SetCellValue(pi.GetValue(item, null) == null ? "" : pi.GetValue(item, null).ToString());
                        colIndex++;
                    }
                }
            }

            // GetFileName drops any directory part, so "a/report,xls" is saved as "report.xls"
            // directly under path; with no comma the name gets no extension.
            string name = Path.GetFileName(filename.Split(',')[0]) + (string.IsNullOrEmpty(mime) ? "" : "." + mime);
            using (FileStream stream = new FileStream(path + "/" + name, FileMode.Create, FileAccess.ReadWrite))
            {
                workbook.Write(stream);
                stream.Close();
                stream.Dispose();
                workbook.Close();
            }
            return name;
        }
    }
}
