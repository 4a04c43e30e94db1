// Stand-in for the community CsvFileWriter script: writes rows to a CSV file as RFC 4180 has it
// (fields with commas, quotes or line breaks are quoted, quotes doubled, lines end in CRLF).
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class CsvFileWriter : StreamWriter
{
	public CsvFileWriter(string filename) : base(filename) { NewLine = "\r\n"; }

	public void WriteRow(List<string> row)
	{
		WriteLine(string.Join(",", row.Select(f => f == null ? "" : f.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? f : "\"" + f.Replace("\"", "\"\"") + "\"")));
	}
}
