/*
 * Sends a file from the ERPFILES share of the server named in session SERVERNAME back to the
 * browser as binary content. The query string gives the file name, the subfolder and whether to
 * force a download. The resolved path must stay under ERPFILES, and any failure is written out as
 * an error text.
 */
namespace renrato.alroto.LT
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.IO;

	/// <summary>
	/// aofltdownload 的摘要描述。
	/// </summary>
	public class aofltdownload : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
            FileStream MyFileStream = null;
			
			try 
			{
				string  downloadfile = Request.QueryString["download"];
				string  docName = Request.QueryString["FileName"];
				string  npath = Request.QueryString["Path"];
				Response.Clear(); 
				Response.ContentType = "application/octet-stream"; 

		 
				// download=yes marks the content as an attachment so the browser saves it.
				// Otherwise only the file name is sent.
				if(downloadfile != null && downloadfile.Equals("yes")){ 
					Response.AddHeader("content-disposition", "attachment;filename=" + docName); 
				} else { 
					Response.AddHeader("content-disposition", "filename=" + docName); 
				}   
			 
				// Path.GetFullPath resolves ".." segments in Path or FileName before the prefix
				// comparison, so a path leading outside ERPFILES throws and ends in the error
				// message.
				string basePath = Path.GetFullPath("//" + Session["SERVERNAME"] + "/ERPFILES/");
				string fullPath = Path.GetFullPath("//" + Session["SERVERNAME"]+ "/ERPFILES/" + npath + "/" +docName);
				if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
					throw new UnauthorizedAccessException("Access to the requested file is denied.");

				MyFileStream = new FileStream(fullPath, FileMode.Open); 

				// The whole file is read into one buffer sized from its length before BinaryWrite
				// sends it.
				byte[] fileBuffer = new byte[MyFileStream.Length]; 
				MyFileStream.Read(fileBuffer, 0, (int)MyFileStream.Length);   

				Response.BinaryWrite(fileBuffer);  
			} 
			catch (Exception Exc) 
			{ 
				// The error text goes into the same octet-stream response, after the headers
				// already set.
				Response.Write("Error : "+Exc.Message); 
			} 
			finally 
			{ 
				if (MyFileStream != null) 
					MyFileStream.Close();     
			} 
			// Flush and End run after both the success path and the error path.
			Response.Flush(); 
			Response.End(); 
        }
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
