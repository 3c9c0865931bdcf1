/*
 * Loads an XML document posted in the request body and passes it to a VaofLTxml save method chosen
 * by winno. That method's result is returned as text/xml. Every branch except lt_lt_reg also
 * passes the folder \\SERVERNAME\ERPFILES\OF\LT, built from the session.
 */
namespace renrato.alroto.LT {
	using System; 
	using System.Web; 
	using System.Web.UI.WebControls; 
	using System.Web.UI.HtmlControls; 

	using Components; 
	using Components.OF;

	public class aoflthSave:System.Web.UI.Page
	{
        private void Page_Load(object sender, EventArgs e)
        {

            string winno = Request.QueryString["winno"];

            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            // A null XmlResolver stops Load from resolving external entities or DTD references
            // named in the posted body.
            xmldoc.XmlResolver = null;
            // Malformed XML makes Load throw, and this page has no handler for it.
            xmldoc.Load(Request.InputStream);


            string DBStr = (string)Session["DBStr"];

            string rsOK = "";

            // lt_lt_set passes the document as its InnerXml string, while the other branches pass
            // the XmlDocument itself.
            if (winno == "lt_lt_do")
            {
                rsOK = VaofLTxml.SaveItemlist(xmldoc, "\\\\" + Session["SERVERNAME"] + "\\ERPFILES\\OF\\LT", DBStr);
            }
            else if (winno == "lt_lt_set")
                rsOK = VaofLTxml.SaveItem(xmldoc.InnerXml, "\\\\" + Session["SERVERNAME"] + "\\ERPFILES\\OF\\LT", DBStr);
            else if (winno == "lt_lt_reg")
                rsOK = VaofLTxml.SaveRegItem(xmldoc, DBStr);
            else
                rsOK = VaofLTxml.SaveItem2(xmldoc, "\\\\" + Session["SERVERNAME"] + "\\ERPFILES\\OF\\LT", DBStr);

            Response.ContentType = "text/xml";
            Response.Write(rsOK);


		}

		#region Web Form 設計工具產生的程式碼
		override protected void OnInit(EventArgs e)
		{
			//
			// 此為 ASP.NET Web 表單設計工具所必須的呼叫
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
