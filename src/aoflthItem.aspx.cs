/*
 * Returns XML for an item query as text/xml. The winno query value chooses the VaofLTxml method,
 * which also receives the connection string from session DBStr. The output is an XML declaration
 * followed by the fragment that method returns.
 */
namespace renrato.alroto.LT {
	using System; 
	using Components; 
	using Components.OF;

	public class aoflthItem:System.Web.UI.Page
	{
        private void Page_Load(object sender, EventArgs e)
        {

            string userno = Request.QueryString["userno"];
            string ltno = Request.QueryString["ltno"];
            string winno = Request.QueryString["winno"];
            string seqno = Request.QueryString["seqno"];

            string rsxml = "";
            string DBStr  = (string)Session["DBStr"];

            // The lt_lt_set branch trims userno and ltno, and the fallback branch trims userno, so
            // those parameters must be present there. lt_lt_rep uses only seqno and lt_lt_reg only
            // userno.
            if (winno == "lt_lt_do")
                rsxml = VaofLTxml.GetItemlist(userno, ltno, DBStr);
            else if (winno == "lt_lt_set")
                rsxml = VaofLTxml.GetItem(userno.Trim(), ltno.Trim(), DBStr);
            else if (winno == "lt_lt_rep")
                rsxml = VaofLTxml.GetItemRep(seqno, DBStr);
            else if (winno == "lt_lt_reg")
                rsxml = VaofLTxml.GetRegItem(userno, DBStr);
            else
                rsxml = VaofLTxml.GetItem2(userno.Trim(), ltno, DBStr);

            Response.ContentType = "text/xml";

            // The declaration is written on its own, so rsxml is sent right after it unchanged.
            Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            Response.Write(rsxml);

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
