// Stand-in for SpreadsheetGear (commercial): the flags of SpreadsheetGear.Data that this project uses.
using System;

namespace SpreadsheetGear.Data
{
    /// <summary>None: CopyFromDataTable writes the column names in the first row.</summary>
    public enum SetDataFlags { None = 0 }

    /// <summary>FormattedText: first row gives the column names, values come as text.
    /// NoColumnHeaders: the first row is data, columns are named Column1, Column2, ...</summary>
    [Flags]
    public enum GetDataFlags { None = 0, FormattedText = 1, NoColumnHeaders = 2 }
}
