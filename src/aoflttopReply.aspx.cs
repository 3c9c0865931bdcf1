/*
 * Runs the base-class Page_Load with "LT_LT_DO" and loads the "LT" language tags. The page keeps
 * no values of its own.
 */
namespace renrato.alroto.LT {
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using renrato.Components;
using renrato.Components.common;


/// <summary>
	/// aoflttopReply 的摘要描述。
	/// </summary>
	public class aoflttopReply : NoFlowPage
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			Page_Load("LT_LT_DO");
			LoadLanguageTags("LT");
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
