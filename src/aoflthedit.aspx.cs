/*
 * Prepares an edit page for one ltno. It keeps ltno, lttopno and lttopdesc from the query string
 * and reads picsize and filesize from the first row of aofltrgt. The query values are read before
 * the base-class Page_Load and the "LT" language tags, and the database read follows them.
 */
namespace renrato.alroto.LT {
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using renrato.Components;
using renrato.Components.common;

/// <summary>
	/// aoflthedit 的摘要描述。
	/// </summary>
	public class aoflthedit : NoFlowPage
	{
		protected string ltno="";
		protected string lttopno="";
		protected string lttopdesc="";
		/// <summary>
		/// Both stay 0 when aofltrgt has no rows.
		/// </summary>
		protected int picsize=0;
		protected int filesize=0;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此加入任何初始化頁的程式碼
			
			ltno=Request.QueryString["ltno"];
			lttopno=Request.QueryString["lttopno"];
			lttopdesc=Request.QueryString["lttopdesc"];
			
			Page_Load();
			LoadLanguageTags("LT");

            System.Data.SqlClient.SqlCommand command = com.midarex.elvavan.DataAccessLayer.SqlHelper.GetCommand1(DBStr);

			command.CommandText="select picsize,filesize from aofltrgt";
            try{
            System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader();
			
			if (dr.Read()){
				// Convert.ToInt32 rounds a fractional value to the nearest even integer, so 2.5
				// gives 2 and 3.5 gives 4. A NULL column makes it throw.
				picsize=Convert.ToInt32(dr["picsize"]);
				filesize=Convert.ToInt32(dr["filesize"]);
			}
			dr.Close();
			}finally{
			com.midarex.elvavan.DataAccessLayer.SqlHelper.EndCommand(command);
			}
       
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
