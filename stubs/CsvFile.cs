// Stand-in for ElencySolutions.CsvHelper's CsvFile, outside code that no package registry
// serves. It holds only the members that StyleMeta.LoadFromCSV calls and hands the parsing on
// to the NuGet package CsvHelper.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace ElencySolutions.CsvHelper
{
    /// <summary>
    /// A CSV text read into memory: the header row, then one record a data row.
    /// </summary>
    public class CsvFile
    {
        public List<string> Headers { get; } = new List<string>();
        public List<CsvRecord> Records { get; } = new List<CsvRecord>();
        public int RecordCount { get { return Records.Count; } }

        /// <summary>
        /// The cell of a data row (0 is the first row after the header) under the named column.
        /// </summary>
        public string this[int record, string column]
        {
            get { return Records[record].Fields[Headers.IndexOf(column)]; }
        }

        public void Populate(bool hasHeaderRow, string csvText, bool trimColumns)
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = hasHeaderRow,
                TrimOptions = trimColumns ? TrimOptions.Trim : TrimOptions.None,
                BadDataFound = null,
            };
            using (var parser = new CsvParser(new StringReader(csvText), config))
            {
                bool first = hasHeaderRow;
                while (parser.Read())
                {
                    if (first)
                        Headers.AddRange(parser.Record);
                    else
                        Records.Add(new CsvRecord(parser.Record));
                    first = false;
                }
            }
        }
    }

    /// <summary>
    /// One data row of a CsvFile.
    /// </summary>
    public class CsvRecord
    {
        public CsvRecord(string[] fields)
        {
            Fields = new List<string>(fields);
        }
        public List<string> Fields { get; }
        public int FieldCount { get { return Fields.Count; } }
    }
}
