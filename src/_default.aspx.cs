/*
 * Stores the requested system and module codes from the query string in session state, clears the
 * current section and function entries, then redirects to main_pack.aspx.
 */
namespace renrato.alroto.LT {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// _default 的摘要描述。
	/// </summary>
	public class _default : System.Web.UI.Page
	{
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 將動態產生程式碼置於此處
            string syscode = Request.QueryString["pcursys"];
            // An absent or empty pcursys keeps whatever CURSYS the session already holds.
            if (syscode != null && syscode != "")
            {
                Session["CURSYS"] = syscode;
            }
            string curmodu = Request.QueryString["pcurmodu"];
            // CURMODU, unlike CURSYS, is always overwritten, and becomes null when pcurmodu is
            // absent.
            Session["CURMODU"] = curmodu;

            Session["CURSECT"] = "";
            Session["CURFUNC1"] = "";
            // Response.Redirect with one argument ends the response, so nothing after it runs.
            Response.Redirect("main_pack.aspx");

        }
		#region Web Form 設計工具產生的程式碼
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 此為 ASP.NET Web 表單設計工具所需的呼叫。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
