/*
 * Holds the banned-word and banned-web lists as a data object, filled from two text assets through
 * editor context-menu commands. Each line of a file becomes one lowercased, trimmed entry in the
 * matching array, which WordCensor then consumes.
 */
using UnityEngine;
using System.Linq;

public class WordFilterInfo : DataObject<WordFilterInfo>
{
  public TextAsset csvFile; // Reference of CSV file

  public TextAsset csvWebFile; // Reference of CSV file

  public string[] listWordBaned;

  public string[] listWebBaned;

  [ContextMenu("Set Up Word Baned")]
  private void SetUpWordBaned() {
    // Splits on '\n' only; Trim then removes a trailing '\r' from CRLF files. A final newline
    // leaves an empty entry. Order follows the file, so the file itself must be sorted for
    // WordCensor's binary search.
    listWordBaned = csvFile.text.Split("\n"[0]);
    for (int i = 0; i < listWordBaned.Length; i++) { 
      listWordBaned[i] = listWordBaned[i].ToLower();
	  listWordBaned[i] = listWordBaned[i].Trim();
    }
  }

  [ContextMenu("Set Up Web Baned")]
  private void SetUpWebBaned() {
    // Same line handling as the word list. WordCensor matches these entries as substrings of
    // lowercased tokens, so order does not matter here.
    listWebBaned = csvWebFile.text.Split("\n"[0]);
    for (int i = 0; i < listWebBaned.Length; i++)
    {
      listWebBaned[i] = listWebBaned[i].ToLower();
      listWebBaned[i] = listWebBaned[i].Trim();
    }
  }

  void DebugOutputGrid( string[,] grid ) {
		string textOutput = "";
		for (int y = 0; y < grid.GetUpperBound(1); y++) {
			for (int x = 0; x < grid.GetUpperBound(0); x++) {
				textOutput += grid[x, y]; 
				textOutput += "|";
			}
			textOutput += "\n";
		}
		Debug.Log(textOutput);
	}
	string[,] SplitCsvGrid( string csvText ) {
		string[] lines = csvText.Split("\n"[0]);
		
		// finds the max width of row
		int width = 0;
		for (int i = 0; i < lines.Length; i++) {
			string[] row = SplitCsvLine( lines[i] );
			width = Mathf.Max( width, row.Length );
		}
		
		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < lines.Length; y++) {
			string[] row = SplitCsvLine( lines[y] );
			for (int x = 0; x < row.Length; x++) {
				outputGrid[x, y] = row[x];
				
				// This line was to replace "" with " in my output. 
				outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
			}
		}

		return outputGrid;
	}
	// splits a CSV row 
	string[] SplitCsvLine( string line ) {
		return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches( line,
			@"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
			System.Text.RegularExpressions.RegexOptions.ExplicitCapture )
				select m.Groups[ 1 ].Value ).ToArray();
	}
}
