/*
 * Runs a full-text query through the MSIDXS OLE DB provider against the UXGuideCatalog catalog,
 * writes each matching row as a file element inside an XML string, and gives that string to the
 * Xml1 control with results.xslt as its transform. On the first request Page_Load searches with
 * the txtSearch request value, and on postback the image button searches with txtSearch2. Both
 * paths go through doSearch, which also sets lblResults to the match count or an error message.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Xml;//For XMLTextWriter and XMLDocument
using System.Xml.Xsl;//For XSLT stuff
using System.Xml.XPath;//For XPath Stuff

namespace uxweb
{
	/// <summary>
	///	Results of call to Windows Search .aspx page
	/// </summary>
	public class searchresults : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtSearch2;
		protected System.Web.UI.WebControls.ImageButton btnSearch2;
		protected System.Web.UI.WebControls.Label lblResults;
		protected System.Web.UI.WebControls.Xml Xml1;
		

		/// <summary>
		/// Postbacks are handled by the button instead, so this searches only on the first request;
		/// with no txtSearch value the page shows no results.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (!Page.IsPostBack)  
			{
				string Key=Request["txtSearch"];
				if (Key!=null)
				{
					doSearch(Key);
				}//end if
			}//end if
		}//end Page_Load

		private void btnSearch2_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			doSearch(txtSearch2.Text);
		}

		private void doSearch(string search)
		{
			// Double quotes are removed because the term is wrapped in double quotes as a phrase
			// inside CONTAINS, so input like say "hello" becomes say hello.
			string SearchCriteria = search.Replace("\"","");
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter( sw );

			OleDbConnection objConn = new OleDbConnection();
			OleDbCommand objCmd = new OleDbCommand();

			objConn.ConnectionString = "Provider=\"MSIDXS\";Data Source=\"UXGuideCatalog\";"; 
			objCmd.Connection = objConn;

			try
			{
				xtw.WriteStartDocument();
				xtw.WriteStartElement( "files" );

				// Setup query
				string strQuery = "select doctitle, HtmlHeading1, characterization, rank, vpath, filename";
				// Single quotes are also removed because the whole CONTAINS argument sits inside
				// single quotes.
				strQuery = strQuery + " from scope() where CONTAINS(Contents, '\"" + SearchCriteria.Replace("'", "") +"\"')";
				// Four named pages are left out of the results, and the CONTAINS on filename keeps
				// only names matching *.htm.
				strQuery = strQuery + " and    filename <> 'default.htm' and filename <> 'home.htm' and  filename <> 'contents.htm' and  filename <> 'header.htm'";
				strQuery = strQuery + " and CONTAINS(filename,'\"*.htm\"')";
				strQuery = strQuery + " order by rank desc ";

				objCmd.CommandText = strQuery;
				objConn.Open();
				OleDbDataReader objData = objCmd.ExecuteReader();
				// i numbers rows from 1, so the first file gets index 1 and the last value is the
				// total shown in lblResults.
				int i=0;
				while (objData.Read())
				{
					i += 1;
					
					xtw.WriteStartElement("file");
					xtw.WriteStartElement("index");
					xtw.WriteString(i.ToString());
					xtw.WriteEndElement();

					xtw.WriteStartElement("HtmlHeading1");
					// ToString turns a DBNull column into an empty string, so a missing value
					// gives an empty element.
					xtw.WriteString(objData["HtmlHeading1"].ToString());
					xtw.WriteEndElement();
					
					xtw.WriteStartElement("characterization");
					xtw.WriteString(objData["characterization"].ToString());
					xtw.WriteEndElement();
					
					xtw.WriteStartElement("filename");
					xtw.WriteString(objData["filename"].ToString());
					xtw.WriteEndElement();

					xtw.WriteStartElement("rank");
					xtw.WriteString(objData["rank"].ToString());
					xtw.WriteEndElement();

					xtw.WriteStartElement("vpath");
					xtw.WriteString(objData["vpath"].ToString());
					xtw.WriteEndElement();

					xtw.WriteStartElement("doctitle");
					xtw.WriteString(objData["doctitle"].ToString()); 
					xtw.WriteEndElement();

					xtw.WriteEndElement();	//file
				}
				// The term is HTML-encoded because the label text is rendered as markup.
				lblResults.Text = i.ToString() + " document(s) were found matching the query '" + HttpUtility.HtmlEncode(SearchCriteria) + "'";

				xtw.WriteEndElement();	//files
				xtw.WriteEndDocument();

				//Created the Xsl:params by creating args
				XsltArgumentList xslArgs = new XsltArgumentList();
				// The quote-stripped term reaches the stylesheet as the searchterm parameter in
				// the empty namespace.
				xslArgs.AddParam("searchterm", "", SearchCriteria);

				Xml1.TransformArgumentList = xslArgs;
				// The XML string is read here, before the finally block closes the writers.
				Xml1.DocumentContent = sw.ToString();
				Xml1.TransformSource = "results.xslt";
			}
			catch(OleDbException)         
			{ 
				// An OleDbException, such as a catalog that cannot be opened, sends the user to
				// the setup page; anything the redirect throws is caught and ignored.
				try
				{
					Response.Redirect("Search/SearchSetup.htm");
				}
				catch
				{
				}
			}
			catch(Exception ex)         
			{ 
				// Any other failure shows its message in place of the result count.
				lblResults.Text = ex.Message;
			}
			finally 
			{ 
				if (objConn!=null) 
				{ 
					objConn.Close(); 
				}
				if (sw!=null)
				{
					sw.Close();
				}
				if (xtw!=null)
				{
					xtw.Close();
				}
			}
		}//end doSearch

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires the Load and Click handlers before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch2.Click += new System.Web.UI.ImageClickEventHandler(this.btnSearch2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}//end class definition
}//end namespace definition
