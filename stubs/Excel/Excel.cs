// Замена COM-сборки Microsoft.Office.Interop.Excel (её нет в NuGet): только то, что вызывает
// WinClient.Helpers.ExcelReader. Книга (.xls, .xlsx) читается пакетом ExcelDataReader, без Excel.
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform
    {
        xlMacintosh = 1,
        xlWindows = 2,
        xlMSDOS = 3
    }

    public interface Application
    {
        Workbooks Workbooks { get; }

        void Quit();
    }

    /// <summary>Приложение Excel: только открытие книг на чтение</summary>
    public class ApplicationClass : Application
    {
        private readonly Workbooks workbooks = new Workbooks();

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// Открывает книгу Filename; остальные параметры Excel (режим, пароли, формат, разделитель)
        /// здесь не нужны: книга читается целиком на чтение
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            List<Worksheet> sheets = new List<Worksheet>();
            using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        rows.Add(row);
                    }
                    sheets.Add(new Worksheet(rows));
                } while (reader.NextResult());
            }
            return new Workbook(sheets);
        }
    }

    public class Workbook
    {
        private readonly List<Worksheet> sheets;

        internal Workbook(List<Worksheet> sheets)
        {
            this.sheets = sheets;
        }

        public Sheets Worksheets
        {
            get { return new Sheets(sheets); }
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    /// <summary>Листы книги; номера с 1, как в Excel</summary>
    public class Sheets
    {
        private readonly List<Worksheet> sheets;

        internal Sheets(List<Worksheet> sheets)
        {
            this.sheets = sheets;
        }

        public object this[object Index]
        {
            get { return sheets[Convert.ToInt32(Index) - 1]; }
        }

        public int Count
        {
            get { return sheets.Count; }
        }
    }

    public class Worksheet
    {
        private readonly List<object[]> rows;

        internal Worksheet(List<object[]> rows)
        {
            this.rows = rows;
        }

        /// <summary>
        /// Заполненная часть листа: от первой строки до последней строки, где есть хоть одно
        /// значение; столбцы - до последнего заполненного
        /// </summary>
        public Range UsedRange
        {
            get
            {
                int rowCount = rows.Count;
                while (rowCount > 0 && Array.TrueForAll(rows[rowCount - 1], IsEmpty))
                    rowCount--;
                int columnCount = 0;
                for (int r = 0; r < rowCount; r++)
                    for (int c = rows[r].Length; c > columnCount; c--)
                        if (!IsEmpty(rows[r][c - 1]))
                        {
                            columnCount = c;
                            break;
                        }
                return new Range(rows, 1, 1, rowCount, columnCount);
            }
        }

        internal static bool IsEmpty(object value)
        {
            return value == null || value is DBNull || (value is string && ((string)value).Length == 0);
        }
    }

    /// <summary>Прямоугольник ячеек листа; строки и столбцы считаются с 1 от его левого верхнего угла</summary>
    public class Range
    {
        private readonly List<object[]> sheet;
        private readonly int row;
        private readonly int column;
        private readonly int rowCount;
        private readonly int columnCount;

        internal Range(List<object[]> sheet, int row, int column, int rowCount, int columnCount)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        public Range Cells
        {
            get { return this; }
        }

        public Range Rows
        {
            get { return this; }
        }

        public int Count
        {
            get { return rowCount; }
        }

        /// <summary>Одна ячейка (ответ - Range, как у Excel)</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(sheet, row + Convert.ToInt32(RowIndex) - 1, column + Convert.ToInt32(ColumnIndex) - 1, 1, 1); }
        }

        /// <summary>Значение левой верхней ячейки: число (double), строка, дата или null для пустой</summary>
        public object get_Value(object RangeValueDataType)
        {
            if (row < 1 || row > sheet.Count)
                return null;
            object[] cells = sheet[row - 1];
            if (column < 1 || column > cells.Length)
                return null;
            object value = cells[column - 1];
            return Worksheet.IsEmpty(value) ? null : value;
        }
    }
}
