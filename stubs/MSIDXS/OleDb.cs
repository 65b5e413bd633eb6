// Stand-in for OLE DB with the Indexing Service provider (MSIDXS), which Mono lacks: only what
// searchresults.aspx.cs calls. It searches the pages of the catalog's folder, named by the
// environment variable that the connection string's Data Source names.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
	public class OleDbException : Exception
	{
		public OleDbException(string message) : base(message)
		{
		}
	}

	public class OleDbConnection
	{
		public string ConnectionString;
		internal string Folder;

		/// <summary>
		/// Open can be called again on a connection that is already open, unlike the real
		/// OleDbConnection, which throws InvalidOperationException.
		/// </summary>
		public void Open()
		{
			Hashtable settings = CollectionsUtil.CreateCaseInsensitiveHashtable();
			foreach (Match m in Regex.Matches(ConnectionString, "\\s*([^=;]+?)\\s*=\\s*\"?([^\";]*)\"?"))
			{
				settings[m.Groups[1].Value] = m.Groups[2].Value;
			}
			if (String.Compare((string)settings["Provider"], "MSIDXS", true) != 0)
			{
				throw new OleDbException("The provider is not registered.");
			}
			string folder = Environment.GetEnvironmentVariable((string)settings["Data Source"]);
			if (folder == null || !Directory.Exists(folder))
			{
				throw new OleDbException("The catalog " + settings["Data Source"] + " is not set up.");
			}
			Folder = Path.GetFullPath(folder);
		}

		public void Close()
		{
			Folder = null;
		}
	}

	public class OleDbCommand
	{
		public OleDbConnection Connection;
		public string CommandText;

		const string Markup = "<[^>]*>";
		const string Condition = "(?:CONTAINS\\(\\s*(?<column>\\w+)\\s*,\\s*'\"(?<value>[^\"']*)\"'\\s*\\)|filename\\s*<>\\s*'(?<excluded>[^']*)')";

		/// <summary>
		/// The command text is matched here against a narrow select-from-scope() grammar, where the
		/// real OleDbCommand hands it to the provider. Without an open connection this fails on a
		/// null value rather than throwing the real class's InvalidOperationException.
		/// </summary>
		public OleDbDataReader ExecuteReader()
		{
			Match query = Regex.Match(CommandText, "^\\s*select\\s+(?<columns>.+?)\\s+from\\s+scope\\(\\)\\s+where\\s+(?<where>" + Condition + "(?:\\s+and\\s+" + Condition + ")*)(?<order>\\s+order\\s+by\\s+rank\\s+desc)?\\s*$", RegexOptions.IgnoreCase);
			if (!query.Success)
			{
				throw new OleDbException("Syntax error in the query.");
			}
			string phrase = null, pattern = "*";
			ArrayList excluded = new ArrayList();
			foreach (Match c in Regex.Matches(query.Groups["where"].Value, Condition, RegexOptions.IgnoreCase))
			{
				string column = c.Groups["column"].Value, value = c.Groups["value"].Value.Trim();
				if (c.Groups["excluded"].Success)
				{
					excluded.Add(c.Groups["excluded"].Value.ToLower());
				}
				else if (String.Compare(column, "filename", true) == 0)
				{
					pattern = value;
				}
				else if (String.Compare(column, "Contents", true) == 0 && value != "")
				{
					phrase = value;
				}
				else
				{
					throw new OleDbException("Syntax error near " + c.Value);
				}
			}

			ArrayList rows = new ArrayList(), ranks = new ArrayList();
			foreach (string file in Directory.GetFiles(Connection.Folder, pattern, SearchOption.AllDirectories))
			{
				string filename = Path.GetFileName(file);
				if (excluded.Contains(filename.ToLower()))
				{
					continue;
				}
				string html = File.ReadAllText(file);
				string text = Regex.Replace(Regex.Replace(html, Markup, " "), "\\s+", " ").Trim();
				int rank = phrase == null ? 0 : Regex.Matches(text, Regex.Escape(phrase), RegexOptions.IgnoreCase).Count;
				if (phrase != null && rank == 0)
				{
					continue;
				}
				Hashtable values = CollectionsUtil.CreateCaseInsensitiveHashtable();
				values["doctitle"] = Element(html, "title");
				values["HtmlHeading1"] = Element(html, "h1");
				values["characterization"] = text.Length > 200 ? text.Substring(0, 200) + "..." : text;
				values["rank"] = rank;
				values["vpath"] = file.Substring(Connection.Folder.TrimEnd(Path.DirectorySeparatorChar).Length).Replace(Path.DirectorySeparatorChar, '/');
				values["filename"] = filename;

				Hashtable row = CollectionsUtil.CreateCaseInsensitiveHashtable();
				foreach (string column in Regex.Split(query.Groups["columns"].Value, "\\s*,\\s*"))
				{
					if (!values.ContainsKey(column))
					{
						throw new OleDbException("Unknown column " + column);
					}
					row[column] = values[column];
				}
				int at = ranks.Count;
				while (query.Groups["order"].Success && at > 0 && (int)ranks[at - 1] < rank)
				{
					at--;
				}
				rows.Insert(at, row);
				ranks.Insert(at, rank);
			}
			return new OleDbDataReader(rows);
		}

		static object Element(string html, string name)
		{
			Match m = Regex.Match(html, "<" + name + "(\\s[^>]*)?>(.*?)</" + name + ">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (!m.Success)
			{
				return DBNull.Value;
			}
			return Regex.Replace(m.Groups[2].Value, Markup, "").Trim();
		}
	}

	public class OleDbDataReader
	{
		ArrayList rows;
		Hashtable row;
		int next;

		internal OleDbDataReader(ArrayList rows)
		{
			this.rows = rows;
		}

		public bool Read()
		{
			if (next == rows.Count)
			{
				return false;
			}
			row = (Hashtable)rows[next++];
			return true;
		}

		public object this[string name]
		{
			get
			{
				if (!row.ContainsKey(name))
				{
					throw new IndexOutOfRangeException(name);
				}
				return row[name];
			}
		}
	}
}
