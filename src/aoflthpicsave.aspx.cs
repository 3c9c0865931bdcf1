/*
 * Saves up to two uploaded attachments for one record, in aoflth keyed by ltno when flag is 1 or
 * in aoflti keyed by seqno when flag is 2. It reads the record's stored type and name pairs. Each
 * submitted file is saved to ERPFILES\OF\LT under a name built from the record's seqno and the
 * posted extension, and the file it replaces is deleted. All four columns are then written back.
 * errno1 and errno2 report the result of each slot.
 */
namespace renrato.alroto.LT {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Components;
    using Components.common;
	using com.midarex.elvavan.DataAccessLayer;
	using System.Data.SqlClient;
	
	
	/// <summary>
	/// aoflthpicsave 的摘要描述。
	/// </summary>
	public class aoflthpicsave : NoFlowPage
	{
		/// <summary>
		/// Both start as "9". A failed upload for that slot, or any SqlException, sets them to
		/// empty.
		/// </summary>
		protected string errno1 = "9";
		protected string errno2 = "9";
		protected int picsize = 0;
		protected int filesize = 0;
		protected string errorstr = "";


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此加入任何初始化頁的程式碼
			this.Page_Load("LT_LT_DO");

			// An empty DBStr writes a session-expired message and ends the request.
			if(DBStr== ""){
				Response.Write("登錄可能已過期,請重新登錄!");
				Response.End();
			}

			string subpic1 = myTrim(Request["subpic1"]);
			string subpic2 = myTrim(Request["subpic2"]);
			string subltno = myTrim(Request["subltno"]);
			string filetype1 =  myTrim(Request["filetype1"]);
			string filetype2 =  myTrim(Request["filetype2"]);
			string fexist1 =  myTrim(Request["fexist1"]);
			string fexist2 =  myTrim(Request["fexist2"]);

			string flag =  myTrim(Request["flag"]);	//判斷是類別本身還是類別項目

			// Any flag other than 1 or 2 leaves tablename empty, so no query runs and the
			// record-deleted message is returned.
			string tablename="";
			string snoname="";
			if (flag.Equals("1")){
				tablename="aoflth";
				snoname="ltno";
			}
			if (flag.Equals("2")){
				tablename="aoflti";
				snoname="seqno";
			}
            SqlCommand cmd2 = SqlHelper.GetCommand1(DBStr);
			try{
			

			SqlDataReader dr=null;
			
			string sql="";
			string PicType1="";
			string PicName1="";
			string PicType2="";
			string PicName2="";
			string picname2_temp;

			if (flag.Equals("1") ||flag.Equals("2")){
				sql = "select pictype1,picname1,pictype2,picname2,seqno from "+tablename+" where "+snoname+"=@sno";
				cmd2.CommandText=sql;
				cmd2.Parameters.AddWithValue("@sno", subltno);
				dr = cmd2.ExecuteReader();
			}
        	// An unknown flag and a missing row both end the response here. The finally block
        	// still ends the command.
        	if (dr == null || !dr.Read()){
				if (dr != null)
					dr.Close();
				Response.Write("本單據已被刪除!");
				Response.End();
			}else{
				PicType1=dr["pictype1"].ToString(); PicName1=dr["picname1"].ToString(); PicType2=dr["pictype2"].ToString(); PicName2=dr["picname2"].ToString();
				if (subpic2.Length> 0){
					// Worked example: seqno 15 with filetype2 ".pdf" gives "15.pdf". If fexist1 is
					// already "15.pdf", or both posted types are equal, the name becomes
					// "152.pdf". Slot 1 likewise gets "151" in the matching cases.
					picname2_temp=dr["seqno"].ToString()+filetype2;
					if (fexist1.Equals(picname2_temp) || filetype1.Equals(filetype2))
						picname2_temp=dr["seqno"].ToString()+"2"+filetype2;
					HttpPostedFile myFile = Request.Files["file2"];  //取得文件對象myFile2
					try{
						// Slot 2 rejects only extensions that contain a slash or backslash. Slot 1
						// accepts only the types listed in checkFiletype.
						if(filetype2.IndexOfAny(new char[]{'/','\\'})>=0) {
							throw new Exception("File type error!");
						}
						myFile.SaveAs("\\\\"+this.Session["SERVERNAME"]+"\\ERPFILES\\OF\\LT\\" + picname2_temp); //保存文件
						PicType2 = myFile.ContentType;      //文件類型
						PicName2 = picname2_temp;    //文件的摘要信息
						errno2="9";
						// The old file is deleted only when one was named, it is not the other
						// slot's current file, and it is not the name just written.
						if (fexist2.Length>0 && !fexist1.Equals(fexist2) && !fexist2.Equals(picname2_temp))delFile(fexist2);
					}catch(Exception ex){//上傳失敗
						Response.Write("ex1 ="+ex.Message);
						errno2="";
					}
				}

				// Slot 1 checks its name against fexist2, the name slot 2 had before this request.
				if (subpic1.Length> 0){
					string picname1_temp = dr["seqno"].ToString()+filetype1;
					if (fexist2.Equals(picname1_temp) || filetype1.Equals(filetype2))
						picname1_temp=dr["seqno"].ToString()+"1"+filetype1;
					HttpPostedFile myFile = Request.Files["file1"];  //取得文件對象myFile1
					try{

						if(!checkFiletype(filetype1.ToLower())) {
							throw new Exception("File type error!");
						}
						

						myFile.SaveAs("\\\\"+this.Session["SERVERNAME"]+"\\ERPFILES\\OF\\LT\\" + picname1_temp); //保存文件
						PicType1 = myFile.ContentType;      //文件類型
						PicName1 = picname1_temp;    //文件的摘要信息
						errno1="9";
						if (fexist1.Length>0 && !fexist1.Equals(fexist2) && !fexist1.Equals(picname1_temp))delFile(fexist1);
					}catch(Exception ex){//上傳失敗
						Response.Write("ex = "+ex.Message);
						errno1="";
					}
				}
				// The reader must be closed before the same command runs the update on its
				// connection.
				dr.Close();

				// A slot with no upload writes back the values it read, so only uploaded slots
				// change.
				sql = "update "+tablename+" set pictype1=@pictype1,picname1=@picname1,pictype2=@pictype2,picname2 =@picname2 where "+snoname+"=@sno";
				cmd2.CommandText=sql;
				cmd2.Parameters.AddWithValue("@pictype1", PicType1 ?? "");
				cmd2.Parameters.AddWithValue("@picname1", PicName1 ?? "");
				cmd2.Parameters.AddWithValue("@pictype2", PicType2 ?? "");
				cmd2.Parameters.AddWithValue("@picname2", PicName2 ?? "");
				cmd2.ExecuteNonQuery();
			}
		



			}catch(SqlException ex){
				Response.Write("ex2 ="+ex.Message);
				errno1=""; errno2="";
			}finally{
                com.midarex.elvavan.DataAccessLayer.SqlHelper.EndCommand(cmd2);
            }

		}

		/// <summary>
		/// Names containing a slash or backslash are skipped, so only files directly in the LT
		/// folder are deleted. Any error is ignored.
		/// </summary>
		void delFile(string pathname){
			try{
				string fpath ="\\\\"+this.Session["SERVERNAME"]+"\\ERPFILES\\OF\\LT\\"+pathname;
				if(pathname.IndexOfAny(new char[]{'/','\\'})<0 && System.IO.File.Exists(fpath))
					System.IO.File.Delete(fpath);
			}catch{}
		}
		/// <summary>
		/// Expects a lowercased extension with its dot. The caller applies ToLower first.
		/// </summary>
		bool checkFiletype(string type){
			if(type.Equals(".gif")  || type.Equals(".jpg") || type.Equals(".bmp"))
				return true;
			else return false;
		}

		/// <summary>
		/// Maps null to "", so the Equals and Length calls in Page_Load need no null checks.
		/// </summary>
		private string myTrim(string str){
			if(str == null) return "";
			return str.Trim();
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
