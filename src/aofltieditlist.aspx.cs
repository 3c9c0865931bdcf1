/*
 * Shows the items of one ltno from aoflti_v, ordered by createdt, in a paged DataGrid. It also
 * supplies protected helpers that return HTML fragments: mail links, modification notes, picture
 * links through aofltdownload.aspx, download links, and UBB-formatted text. getrsdata opens a
 * reader on aoflth_v, and its command stays open until closeconnection ends it. getdataset loads
 * the vote rows and their total. On the first request and on each page change, the full item set
 * is reloaded and pageCount recomputed.
 */
namespace renrato.alroto.LT {
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using com.midarex.elvavan.DataAccessLayer;
using renrato.Components;
using renrato.Components.common;



	/// <summary>
	/// aofltieditlist 的摘要描述。
	/// </summary>
	public class aofltieditlist : NoFlowPage
	{
		protected string ltno="";
		protected string lttopdesc="";
		protected string isread="";
		protected string pageno="0";
		/// <summary>
		/// Filled from the ScreenH query value.
		/// </summary>
		protected int ScreenH=0;

		/// <summary>
		/// Left open by getrsdata until closeconnection runs.
		/// </summary>
		protected SqlDataReader dr=null;   
		protected DataSet rsvoteds=new DataSet();
		protected DataSet rsvotends=new DataSet(); 
		protected DataSet ds=new DataSet();
		private SqlCommand command=null;
		protected int flag=0;
		protected string vcolor="";

		protected int pageCount;
		protected System.Web.UI.WebControls.DataGrid LTGrid;
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此加入任何初始化頁的程式碼
			Page_Load("LT_LT_DO");
			LoadLanguageTags("LT");
			
			ltno=Request.QueryString["ltno"];
			lttopdesc=Request.QueryString["lttopdesc"];
			isread=Request.QueryString["isread"];
			pageno=Request.QueryString["pageno"];

			//給分時界面高度
			string scrH=Request.QueryString["ScreenH"];
			// An absent ScreenH is null, which passes this test, and Convert.ToInt32(null) gives
			// 0. Non-numeric text throws.
			if (scrH!="")
			ScreenH=Convert.ToInt32(scrH);

			// Only an empty pageno becomes "1". An absent one stays null.
			if (pageno=="")
			pageno="1";

			if(!IsPostBack){
                ds = SqlHelper.ExecuteDataset(DBStr, CommandType.Text, "select * from aoflti_v where ltno=@ltno order by createdt", new SqlParameter[] { new SqlParameter("@ltno", ltno ?? "") });
            
				// Rounds up to whole pages. With PageSize 10, 23 rows give 2+1=3 pages, 20 rows
				// give 2, and 0 rows give 0.
				int total=ds.Tables[0].Rows.Count;
				if((total%LTGrid.PageSize)>0)
					pageCount=(total/LTGrid.PageSize)+1;
				else	
					pageCount=total/LTGrid.PageSize;
                LTGrid.DataSource = ds;
				LTGrid.DataBind();
			}
		}

		/// <summary>
		/// ds is not kept between requests, so the items are queried again here. ltno was re-read
		/// from the query string in Page_Load, which runs first.
		/// </summary>
		protected void LTGrid_Change(Object sender,DataGridPageChangedEventArgs e)
		{
            ds = SqlHelper.ExecuteDataset(DBStr, CommandType.Text, "select * from aoflti_v where ltno=@ltno order by createdt", new SqlParameter[] { new SqlParameter("@ltno", ltno ?? "") });
            int total = ds.Tables[0].Rows.Count;
			if((total%LTGrid.PageSize)>0)
				pageCount=(total/LTGrid.PageSize)+1;
			else	
				pageCount=total/LTGrid.PageSize;
			// The new page index must be set before DataBind for the grid to render that page.
			LTGrid.CurrentPageIndex=e.NewPageIndex;
			LTGrid.DataSource=ds;
			LTGrid.DataBind();

		}



		/// <summary>
		/// The address is HTML-encoded before it goes into both the href and the link text. A blank
		/// value returns "".
		/// </summary>
		protected string checkMail(object obj){
			string email=Server.HtmlEncode(obj.ToString().Trim());
			if(email.Length>0)
				return "<a href='mailto:"+email+"'>"+email+"</a>";
			else return "";
		}
		/// <summary>
		/// Returns a red row only when lbobj is nonblank. The row shows the first 10 characters of
		/// the date text between the GetString texts str3, by and str2.
		/// </summary>
		protected string checkLB(object lbobj, object ldtobj, object modobj){
			string vlbtext=lbobj.ToString().Trim();
			string vldatetime=ldtobj.ToString().Trim();
			string vmodiby=modobj.ToString().Trim();
		
			if(vlbtext.Length>0)
				return "<tr style='color:red'><td bordercolor='#ffffff'></td><td bordercolor='#ffffff' align='right'>"+GetString("str3")+TypeCheck.SubString(vldatetime,0,10)
					+GetString("by")+vmodiby+GetString("str2")+"<p></td><td bordercolor='#ffffff'></td></tr>";
			else return "";
		}
		
		/// <summary>
		/// The URL-encoded name is used for both the link and the image source. Neither carries
		/// download=yes, so aofltdownload serves the file without the attachment header.
		/// </summary>
		protected string loadpic1(string seqno, string picname1){
			picname1 = Server.UrlEncode(picname1);
            return "<tr align='center'><td width='2%' bordercolor='#ffffff'></td><td width='96%' bordercolor='#ffffff'><a href='aofltdownload.aspx?FileName=" + picname1 + "&Path=OF\\LT' target='_Blank'><img border='0' src='aofltdownload.aspx?FileName=" +
                picname1 + "&Path=OF\\LT'></a></td><td width='2%' bordercolor='#ffffff'></td></tr>";
		}

		/// <summary>
		/// The reader stays open in dr, and closeconnection must be called afterwards to end the
		/// command.
		/// </summary>
		protected void getrsdata(){	
            command = com.midarex.elvavan.DataAccessLayer.SqlHelper.GetCommand1(DBStr);
			command.CommandText="select * from aoflth_v where ltno=@ltno";
			command.Parameters.AddWithValue("@ltno", ltno ?? "");
			dr=command.ExecuteReader();
		}
		
		/// <summary>
		/// Errors while ending the command are ignored.
		/// </summary>
		protected void closeconnection(){
			try{
				if(command!=null)
					com.midarex.elvavan.DataAccessLayer.SqlHelper.EndCommand(command);
			}catch{}
		}
		protected void getdataset(){
            rsvoteds = SqlHelper.ExecuteDataset(DBStr, CommandType.Text, "select * from aofltvote where ltno=@ltno", new SqlParameter[] { new SqlParameter("@ltno", ltno ?? "") });
            rsvotends = SqlHelper.ExecuteDataset(DBStr, CommandType.Text, "select sum(votenum) as votesum from aofltvote where ltno=@ltno", new SqlParameter[] { new SqlParameter("@ltno", ltno ?? "") });
		}
		
		
		/// <summary>
		/// Returns "" for a blank name. Otherwise it builds the picture row with loadpic1.
		/// </summary>
		protected string checkPicname1(object obj, object objseqno){
			string picname1=obj.ToString().Trim();
			if(picname1.Length>0)
				return loadpic1(objseqno.ToString(), picname1);
			else return "";
		}
		protected string checkPicname2(object obj, object objseqno){
			string picpath=obj.ToString().Trim();
			string seqno = objseqno.ToString().Trim();
			// The path is JavaScript-string-encoded and then HTML-encoded, because it sits inside
			// a quoted string in a double-quoted event attribute. A click passes 'no' to
			// downloadfile and the context menu passes 'yes'.
			string jspath = Server.HtmlEncode(HttpUtility.JavaScriptStringEncode(picpath));
			if(picpath.Length>0)
				return "<tr style='color:red'><td bordercolor='#ffffff'></td><td bordercolor='#ffffff' align='right'>"+
					"<span style='background-color:#e9e9e9;height:24'><span style='position:relative;top:5'>"+
					"【Download】<a href='#download' onclick=\"downloadfile('"+seqno+"','"+jspath+"','no')\""+
					"oncontextmenu=\"downloadfile('"+seqno+"','"+jspath+"','yes')\">"+Server.HtmlEncode(picpath)+"</a>&nbsp;&nbsp;</span></span>"+
					"<span style='width:60'></span>"+
					"<p></td><td bordercolor='#ffffff'></td></tr>"; 
			else  return "";

		}

		/// <summary>
		/// Encodes the text and turns newlines into &lt;br&gt; and spaces into &amp;nbsp;. Blank
		/// text is returned as given. A null input throws inside the try and yields the fixed error
		/// message.
		/// </summary>
		private string unHtml(string str){
			string tempstr=str;
			try{
				if(str.Trim().Length>0){
					tempstr = Server.HtmlEncode(str);
					tempstr = tempstr.Replace("\n", "<br>");
					tempstr = tempstr.Replace(" ", "&nbsp;");
				}
			}catch{
                tempstr = "html轉換中出錯請聯系管理員<br>";
            }
			return tempstr;
		}

        /// <summary>
        /// The text is escaped and laid out by unHtml before aoffunc.UBBCode formats it.
        /// </summary>
        protected string code(string str)
        {
            Aoffunc.aoffunc uc = new Aoffunc.aoffunc();
            return uc.UBBCode(unHtml(str));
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
			this.LTGrid.PageIndexChanged += new DataGridPageChangedEventHandler(this.LTGrid_Change);
		}
		#endregion
	}
}
