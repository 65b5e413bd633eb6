/*
 * Serves the .htm file named by the "url" request value, wrapping each case-sensitive occurrence
 * of the "searchterm" value in a bold yellow span before writing the page to the response.
 */
using System;
using System.Web;
using System.IO;
using System.Text;

namespace UXHttpHandler
{	public class HTMLHandler:IHttpHandler 
	{
		public void ProcessRequest(HttpContext context)
		{
			string sPath = context.Request["url"];
			string searchTerm = context.Request["searchterm"];
			string sFile=context.Server.MapPath(sPath);

			// Any other path or extension sends nothing back.
			if (File.Exists(sFile) && Path.GetExtension(sFile).ToLower() == ".htm")
			{
				StreamReader streamreader = new StreamReader(sFile,Encoding.Default);
				try
				{
					string html = streamreader.ReadToEnd();

					StringBuilder sb = new StringBuilder(html);
					if (searchTerm != null && searchTerm.Length > 0)
					{
						sb.Replace(searchTerm, "<span style='font-weight:bold;background-color:yellow'>" + searchTerm+"</span>");
						// Undoes highlighting that directly follows '<', so with a term like "b"
						// the tag "<b>" stays intact instead of being split.
						sb.Replace("<<span style='font-weight:bold;background-color:yellow'>" + searchTerm+"</span>", "<" + searchTerm);
					}

					context.Response.Write(sb.ToString()); 
					context.Response.Flush();  
				}
				catch
				{
				}
				finally
				{
					streamreader.Close();
				}
			}
		}
			
		public bool IsReusable
		{
			get{return false;}
		}
	}
}
