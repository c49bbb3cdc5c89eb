/*
 * Builds .xls workbooks with NPOI: sheets of pressure readings taken either from
 * separator-delimited text lines or from PressureData lists, plus a five-row sheet describing a
 * node. Every data sheet has the same five columns (Datetime, Pressure, Unit, Temperature,
 * Interval) under a centred header row. Data longer than 65,000 rows is cut into several sheets.
 * The text-line entry point creates, fills and writes the workbook itself, while the list
 * overloads only add sheets to a workbook the caller passes, which WriteToExcel then saves.
 * Numeric text goes through StringToDouble and StringToInt, which turn unparsable input into 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ZigBeeDemo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using NPOI.HSSF.UserModel;
    using NPOI.HSSF.Util;
    using NPOI.SS.UserModel;

    /// <summary>
    /// 导出EXCEL
    /// </summary>
    public class Excel
    {
        #region 导出方法

        /// <summary>
        /// Splits the lines into chunks of at most 65,000, one sheet per chunk named LogData(0),
        /// LogData(1) and so on. It then appends the UUTInfo sheet and writes the file, replacing
        /// any existing one. For example, 130,001 lines give LogData(0) and LogData(1) with 65,000
        /// rows each and LogData(2) with one row.
        /// </summary>
        public void ExportExcel(
            string fileName, 
            string[] contents, 
            string currentInfoListSeparator, 
            string temperatureUnit, 
            Node node, 
            string customName)
        {
            // One workbook collects every LogData sheet and the UUTInfo sheet before a single
            // write.
            var hssfWorkbook = new HSSFWorkbook();
            // 一个Sheet最大允许65536行
            int maxSheetRowCount = 65000;
            var dataList = contents.ToList();
            var processedDataList = new List<string[]>();
            while (true)
            {
                if (dataList.Count <= maxSheetRowCount)
                {
                    // This branch is also reached with no lines at all, so the workbook always
                    // holds at least one LogData sheet, even if it has only its header.
                    processedDataList.Add(dataList.ToArray());
                    break;
                }

                // GetRange copies the first 65,000 lines, then RemoveRange drops them so the loop
                // continues with the rest.
                var tempList = dataList.GetRange(0, maxSheetRowCount).ToArray();
                processedDataList.Add(tempList);
                dataList.RemoveRange(0, maxSheetRowCount);
            }

            for (int index = 0; index < processedDataList.Count; index++)
            {
                this.ExportExcel(
                    "LogData" + "(" + index + ")", processedDataList[index], currentInfoListSeparator, temperatureUnit, hssfWorkbook);
            }

            ExportExcel(hssfWorkbook, node, customName);
            FileStream file = new FileStream(fileName, FileMode.Create);
            hssfWorkbook.Write(file);
            file.Close();
        }

        /// <summary>
        /// Fills one sheet from delimited lines. Row n+1 holds line n, so header row 0 stays above
        /// the data.
        /// </summary>
        private void ExportExcel(
            string sheetName, 
            string[] contents, 
            string currentInfoListSeparator, 
            string temperatureUnit, 
            HSSFWorkbook hssfWorkbook)
        {
            var newSheet = hssfWorkbook.CreateSheet(sheetName);
            newSheet.FitToPage = false;

            // 设置居中格式
            var cellstyle = hssfWorkbook.CreateCellStyle();
            // A fresh style is made for each sheet and shared by its header and data cells.
            cellstyle.Alignment = HorizontalAlignment.Center;

            // 创建标题行
            IRow rowTitle = newSheet.CreateRow(0);
            rowTitle.CreateCell(0).SetCellValue("Datetime");
            // NPOI column widths are in 1/256 of a character, so 5 * 1024 is about 20 characters
            // wide.
            newSheet.SetColumnWidth(0, 5 * 1024);
            rowTitle.GetCell(0).CellStyle = cellstyle;

            rowTitle.CreateCell(1).SetCellValue("Pressure");
            newSheet.SetColumnWidth(1, (int)(2.5f * 1024));
            rowTitle.GetCell(1).CellStyle = cellstyle;

            rowTitle.CreateCell(2).SetCellValue("Unit");
            newSheet.SetColumnWidth(2, 2 * 1024);
            rowTitle.GetCell(2).CellStyle = cellstyle;

            rowTitle.CreateCell(3).SetCellValue(string.Format("Temperature({0})", temperatureUnit));
            newSheet.SetColumnWidth(3, (int)(4.25f * 1024));
            rowTitle.GetCell(3).CellStyle = cellstyle;

            rowTitle.CreateCell(4).SetCellValue("Interval(s)");
            newSheet.SetColumnWidth(4, (int)(2.75f * 1024));
            rowTitle.GetCell(4).CellStyle = cellstyle;

            // 写数据
            for (int index = 1; index <= contents.Length; index++)
            {
                // Empty fields are dropped before counting, so 'a;;b' yields two fields. Lines
                // with fewer than five fields are skipped and their row is left empty, since row
                // numbers follow line positions.
                var rowArray = contents[index - 1].Split(new[] { currentInfoListSeparator }, StringSplitOptions.RemoveEmptyEntries);
                if (rowArray.Length < 5)
                {
                    continue;
                }
                IRow rowData = newSheet.CreateRow(index);
                for (int i = 0; i < rowArray.Length; i++)
                {
                    // Columns 0 and 2 stay text, 1 and 3 become rounded doubles, and 4 becomes an
                    // integer. A sixth or later field is ignored: continue moves to the next field
                    // before a cell or style is created.
                    switch (i)
                    {
                        case 0:
                        case 2:
                            rowData.CreateCell(i).SetCellValue(rowArray[i]);
                            break;
                        case 1:
                        case 3:
                            rowData.CreateCell(i).SetCellValue(StringToDouble(rowArray[i]));
                            break;
                        case 4:
                            rowData.CreateCell(i).SetCellValue(StringToInt(rowArray[i]));
                            break;
                        default:
                            continue;
                    }
                    newSheet.GetRow(index).GetCell(i).CellStyle = cellstyle;
                }
            }
        }

        /// <summary>
        /// Adds data sheets built from pressure points to the given workbook, with the chart
        /// snapshot beside each one. It does not save the workbook.
        /// </summary>
        public void ExportExcel(HSSFWorkbook hssfWorkbook, string sheetName, List<PressureData> pointList, System.Drawing.Bitmap snapShot, string temperatureUnit)
        {
            int maxSheetRowCount = 65000;
            List<PressureData> temp = new List<PressureData>();
            // Works on a copy, so RemoveRange below leaves the caller's list intact.
            temp.AddRange(pointList);
            List<List<PressureData>> processData = new List<List<PressureData>>();
            while (true)
            {
                if (temp.Count <= maxSheetRowCount)
                {
                    processData.Add(temp);
                    break;
                }
                //分割成EXCEl规定的活页
                List<PressureData> split = temp.GetRange(0, maxSheetRowCount);
                processData.Add(split);
                temp.RemoveRange(0, maxSheetRowCount);
            }

            string sheetTempName = sheetName;
            for (int i = 0; i < processData.Count; i++)
            {
                // Names get a 1-based suffix only when there is more than one chunk. For example,
                // 70,000 points with name S give S(1) and S(2), while 500 points give just S.
                if (processData.Count > 1)
                {
                    sheetTempName = sheetName + "(" + (i + 1) + ")";
                }
                ISheet dataSheet = hssfWorkbook.CreateSheet(sheetTempName);
                dataSheet.FitToPage = false;

                // 设置居中格式
                var cellstyle = hssfWorkbook.CreateCellStyle();
                cellstyle.Alignment = HorizontalAlignment.Center;

                // 创建标题行
                IRow rowTitle = dataSheet.CreateRow(0);
                rowTitle.CreateCell(0).SetCellValue("Datetime");
                dataSheet.SetColumnWidth(0, 5 * 1024);
                rowTitle.GetCell(0).CellStyle = cellstyle;

                rowTitle.CreateCell(1).SetCellValue("Pressure");
                dataSheet.SetColumnWidth(1, (int)(2.5f * 1024));
                rowTitle.GetCell(1).CellStyle = cellstyle;

                rowTitle.CreateCell(2).SetCellValue("Unit");
                dataSheet.SetColumnWidth(2, 2 * 1024);
                rowTitle.GetCell(2).CellStyle = cellstyle;

                rowTitle.CreateCell(3).SetCellValue(string.Format("Temperature({0})", temperatureUnit));
                dataSheet.SetColumnWidth(3, (int)(3.75f * 1024));
                rowTitle.GetCell(3).CellStyle = cellstyle;

                rowTitle.CreateCell(4).SetCellValue("Interval(s)");
                dataSheet.SetColumnWidth(4, (int)(2.5f * 1024));
                rowTitle.GetCell(4).CellStyle = cellstyle;

                //写数据
                List<PressureData> writeData = processData[i];
                for (int index = 1; index <= writeData.Count; index++)
                {
                    IRow rowData = dataSheet.CreateRow(index);
                    // Dates are stored as text in month/day/year form, not as Excel date values.
                    rowData.CreateCell(0).SetCellValue(writeData[index - 1].DateTime.ToString("MM/dd/yyyy HH:mm:ss"));
                    rowData.GetCell(0).CellStyle = cellstyle;
                    // Pressure and temperature go through ToString and back so that StringToDouble
                    // can round them by the length of their text form.
                    rowData.CreateCell(1).SetCellValue(StringToDouble(writeData[index - 1].Pressure.ToString()));
                    rowData.GetCell(1).CellStyle = cellstyle;
                    rowData.CreateCell(2).SetCellValue(writeData[index - 1].Unit);
                    rowData.GetCell(2).CellStyle = cellstyle;
                    rowData.CreateCell(3).SetCellValue(StringToDouble(writeData[index - 1].Temperature.ToString()));
                    rowData.GetCell(3).CellStyle = cellstyle;
                    // Interval is written as it is, without the string parsing used for the other
                    // numbers.
                    rowData.CreateCell(4).SetCellValue(writeData[index - 1].Interval);
                    rowData.GetCell(4).CellStyle = cellstyle;
                }

                System.IO.MemoryStream ms = new System.IO.MemoryStream();

                // The bitmap is encoded as JPEG and added to the workbook again for every sheet,
                // so each chunk carries its own copy of the picture.
                snapShot.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] picByte = ms.ToArray();

                int pictureIdx = hssfWorkbook.AddPicture(picByte, NPOI.SS.UserModel.PictureType.JPEG);
                // Each sheet gets its own drawing patriarch to hold the picture anchored below.
                HSSFPatriarch patriarch = (HSSFPatriarch)dataSheet.CreateDrawingPatriarch();
                // The picture is anchored from column 5, row 5 to column 12, row 23, beside the
                // data columns.
                HSSFClientAnchor rectangle = new HSSFClientAnchor(0, 0, 260, 175, 5, 5, 12, 23);
                patriarch.CreatePicture(rectangle, pictureIdx);
            }
        }

        /// <summary>
        /// Same sheet layout as the snapshot overload, but without a picture. The caller saves the
        /// workbook afterwards.
        /// </summary>
        public void ExportExcel(HSSFWorkbook hssfWorkbook, string sheetName, List<PressureData> pointList, string temperatureUnit)
        {
            int maxSheetRowCount = 65000;
            List<PressureData> temp = new List<PressureData>();
            // Works on a copy, so the caller's list is not shortened by the splitting below.
            temp.AddRange(pointList);
            List<List<PressureData>> processData = new List<List<PressureData>>();
            while (true)
            {
                if (temp.Count <= maxSheetRowCount)
                {
                    processData.Add(temp);
                    break;
                }
                //分割成EXCEl规定的活页
                List<PressureData> split = temp.GetRange(0, maxSheetRowCount);
                processData.Add(split);
                temp.RemoveRange(0, maxSheetRowCount);
            }
            string sheetTempName = sheetName;
            for (int i = 0; i < processData.Count; i++)
            {
                // Same naming rule as the snapshot overload: a suffix is added only when the
                // points fill more than one sheet.
                if (processData.Count > 1)
                {
                    sheetTempName = sheetName + "(" + (i + 1) + ")";
                }
                ISheet dataSheet = hssfWorkbook.CreateSheet(sheetTempName);
                dataSheet.FitToPage = false;

                // 设置居中格式
                var cellstyle = hssfWorkbook.CreateCellStyle();
                cellstyle.Alignment = HorizontalAlignment.Center;

                // 创建标题行
                IRow rowTitle = dataSheet.CreateRow(0);
                rowTitle.CreateCell(0).SetCellValue("Datetime");
                dataSheet.SetColumnWidth(0, 5 * 1024);
                rowTitle.GetCell(0).CellStyle = cellstyle;

                rowTitle.CreateCell(1).SetCellValue("Pressure");
                dataSheet.SetColumnWidth(1, (int)(2.5f * 1024));
                rowTitle.GetCell(1).CellStyle = cellstyle;

                rowTitle.CreateCell(2).SetCellValue("Unit");
                dataSheet.SetColumnWidth(2, 2 * 1024);
                rowTitle.GetCell(2).CellStyle = cellstyle;

                rowTitle.CreateCell(3).SetCellValue(string.Format("Temperature({0})", temperatureUnit));
                dataSheet.SetColumnWidth(3, (int)(3.75f * 1024));
                rowTitle.GetCell(3).CellStyle = cellstyle;

                rowTitle.CreateCell(4).SetCellValue("Interval(s)");
                dataSheet.SetColumnWidth(4, (int)(2.5f * 1024));
                rowTitle.GetCell(4).CellStyle = cellstyle;

                //写数据
                List<PressureData> writeData = processData[i];
                for (int index = 1; index <= writeData.Count; index++)
                {
                    IRow rowData = dataSheet.CreateRow(index);
                    rowData.CreateCell(0).SetCellValue(writeData[index - 1].DateTime.ToString("MM/dd/yyyy HH:mm:ss"));
                    rowData.GetCell(0).CellStyle = cellstyle;
                    rowData.CreateCell(1).SetCellValue(StringToDouble(writeData[index - 1].Pressure.ToString()));
                    rowData.GetCell(1).CellStyle = cellstyle;
                    rowData.CreateCell(2).SetCellValue(writeData[index - 1].Unit);
                    rowData.GetCell(2).CellStyle = cellstyle;
                    rowData.CreateCell(3).SetCellValue(StringToDouble(writeData[index - 1].Temperature.ToString()));
                    rowData.GetCell(3).CellStyle = cellstyle;
                    rowData.CreateCell(4).SetCellValue(writeData[index - 1].Interval);
                    rowData.GetCell(4).CellStyle = cellstyle;
                }
            }
        }

        /// <summary>
        /// Adds a two-column Name/Value sheet called UUTInfo. Rows 1 to 4 hold the custom name and
        /// the node's code, range text and version text.
        /// </summary>
        public void ExportExcel(HSSFWorkbook hssfWorkbook, Node node, string customName)
        {
            var sheet = hssfWorkbook.CreateSheet("UUTInfo");
            sheet.FitToPage = false;

            var cellstyle = hssfWorkbook.CreateCellStyle();
            cellstyle.Alignment = HorizontalAlignment.Center;

            // 第一行
            IRow rowData = sheet.CreateRow(0);
            rowData.CreateCell(0).SetCellValue("Name");
            sheet.SetColumnWidth(0, 5 * 1024);
            rowData.GetCell(0).CellStyle = cellstyle;

            rowData.CreateCell(1).SetCellValue("Value");
            sheet.SetColumnWidth(1, (int)(2.5f * 1024));
            rowData.GetCell(1).CellStyle = cellstyle;

            // 第二行
            rowData = sheet.CreateRow(1);
            rowData.CreateCell(0).SetCellValue("CustomName");
            rowData.GetCell(0).CellStyle = cellstyle;

            // customName is written as passed; it is not taken from the node.
            rowData.CreateCell(1).SetCellValue(customName);
            rowData.GetCell(1).CellStyle = cellstyle;

            // 第三行
            rowData = sheet.CreateRow(2);
            rowData.CreateCell(0).SetCellValue("SN");
            rowData.GetCell(0).CellStyle = cellstyle;

            rowData.CreateCell(1).SetCellValue(node.Code);
            rowData.GetCell(1).CellStyle = cellstyle;

            // 第四行
            rowData = sheet.CreateRow(3);
            rowData.CreateCell(0).SetCellValue("Range");
            rowData.GetCell(0).CellStyle = cellstyle;

            rowData.CreateCell(1).SetCellValue(node.RangeString);
            rowData.GetCell(1).CellStyle = cellstyle;

            // 第五行
            rowData = sheet.CreateRow(4);
            rowData.CreateCell(0).SetCellValue("Version");
            rowData.GetCell(0).CellStyle = cellstyle;

            // This reads node.VersionInfo.Text, so VersionInfo must be set before export.
            rowData.CreateCell(1).SetCellValue(node.VersionInfo.Text);
            rowData.GetCell(1).CellStyle = cellstyle;
        }

        /// <summary>
        /// FileMode.Create replaces an existing file, and the whole workbook is written before the
        /// stream closes.
        /// </summary>
        public void WriteToExcel(string fileName, HSSFWorkbook hssfWorkbook)
        {
            FileStream file = new FileStream(fileName, FileMode.Create);
            hssfWorkbook.Write(file);
            file.Close();
        }

        #endregion

        /// <summary>
        /// 字符串转整数
        /// </summary>
        /// <param name="value">字符串</param>
        /// <returns>整数值</returns>
        private int StringToInt(string value)
        {
            // Returns 0 when the text is not an integer, which is the value TryParse leaves in
            // temp.
            int temp = 0;
            if (int.TryParse(value, out temp))
                return temp;
            return temp;
        }

        /// <summary>
        /// 字符串转浮点型
        /// </summary>
        /// <param name="value">字符串</param>
        /// <returns>DOUBLE值</returns>
        private double StringToDouble(string value)
        {
            // Current culture is used both to find the separator and to parse, so '1,5' reads as
            // 1.5 only where comma is the decimal separator.
            string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Counts the characters from the separator to the end, separator included. '12.345'
            // gives 6 - 2 = 4, so it rounds to 4 decimals and keeps all three. Without a separator
            // IndexOf is -1, so '100' gives 4. The value must not be null.
            int place = value.Length - value.IndexOf(decimalSeparator);
            double temp = 0;
            if (double.TryParse(value, out temp))
            {
                // Math.Round takes at most 15 digits, so a longer count is held at 15.
                temp = Math.Round(temp, Math.Min(place, 15));
            }
            // Unparsable text yields 0.
            return temp;
        }
    }
}
