using System;
using System.Web;
using System.IO;
using System.Text;

namespace UXHttpHandler
{	public class HTMLHandler:IHttpHandler 
	{
		public void ProcessRequest(HttpContext context)
		{
			string sPath = context.Request["url"].ToString();
			string searchTerm = context.Request["searchterm"].ToString();
			string sFile=context.Server.MapPath(sPath);

			if (File.Exists(sFile))
			{
				StreamReader streamreader = new StreamReader(sFile,Encoding.Default);
				string html = streamreader.ReadToEnd();

				StringBuilder sb = new StringBuilder(html);
				StringBuilder sb1= sb.Replace(searchTerm, "<span style='font-weight:bold;background-color:yellow'>" + searchTerm+"</span>");
				StringBuilder sb2= sb1.Replace("<<span style='font-weight:bold;background-color:yellow'>" + searchTerm+"</span>", "<" + searchTerm);

				try
				{
					context.Response.Write(sb2.ToString()); 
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
