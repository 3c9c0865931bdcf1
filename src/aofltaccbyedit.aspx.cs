/*
 * Maintains the settings table aofltrgt, which holds a user number, a picture size, a file size
 * and a date, and shows it in protected fields. The table is treated as one record: the update has
 * no WHERE clause and the reload reads only the first row. With leditmode "2" the record is
 * updated, or inserted when the table is empty. With "3" every row is deleted. Any nonempty mode
 * then reloads the values. A single SqlHelper command is reused for every statement and ended in
 * finally.
 */
namespace renrato.alroto.LT {
    using System;
        using System.Web;
        using System.Web.UI.WebControls;
        using System.Web.UI.HtmlControls;
        using System.Data.SqlClient;
        using com.midarex.elvavan.DataAccessLayer;
        using renrato.Components;
        using renrato.Components.common;
    


    /// <summary>
    /// aofltaccbyedit 的摘要描述。
    /// </summary>
    public class aofltaccbyedit : NoFlowPage {
        /// <summary>
        /// Holds the posted ldoby value, which is stored as the record's userno.
        /// </summary>
        protected string ldoby = "";
        protected string picsize = "";
        protected string filesize = "";
        protected string edate = "";
        protected string userno = "";

        private void Page_Load(object sender, EventArgs e) {			
            this.Page_Load();
            this.LoadLanguageTags("LT");
            
            leditmode = Request["leditmode"];
            ldoby = Request.Form["ldoby"];
            picsize=Request.Form["picsize"];
            filesize=Request.Form["filesize"];
            edate=Request.Form["edate"];
            // The "0" default covers only an empty posted value. A field missing from the form
            // leaves null here.
            if (picsize=="")
            picsize="0";
            if (filesize=="")
            filesize="0";
            
            SqlCommand cmd1 = SqlHelper.GetCommand1(DBStr);
            try{
                cmd1.CommandText="select * from aofltrgt";
                // ExecuteScalar returns null when aofltrgt has no rows, and that result chooses
                // between update and insert.
                object rs = cmd1.ExecuteScalar();
            
                if (leditmode=="2"){
                    if (rs != null) {
                        cmd1.CommandText ="update aofltrgt set userno=@userno,picsize="+TypeCheck.ToDouble(picsize)+",filesize="+TypeCheck.ToDouble(filesize)+",edate=@edate";
                        cmd1.Parameters.AddWithValue("@userno", ldoby ?? "");
                        cmd1.Parameters.AddWithValue("@edate", edate ?? "");
                        cmd1.ExecuteNonQuery();
                        // Clearing the parameters lets the same command be reused without adding
                        // @userno and @edate a second time.
                        cmd1.Parameters.Clear();
                    } else {
                        cmd1.CommandText ="insert aofltrgt(userno,picsize,filesize,edate) values(@userno,"+TypeCheck.ToDouble(picsize)+","+TypeCheck.ToDouble(filesize)+",@edate)";
                        cmd1.Parameters.AddWithValue("@userno", ldoby ?? "");
                        cmd1.Parameters.AddWithValue("@edate", edate ?? "");
                        cmd1.ExecuteNonQuery();
                        cmd1.Parameters.Clear();
                    }
                }
                if (leditmode=="3"){
                    // With no WHERE clause, every row of aofltrgt is removed.
                    cmd1.CommandText="delete aofltrgt";
                    cmd1.ExecuteNonQuery();
                }
            
            
                // A null leditmode, from an absent parameter, also passes this test, so the record
                // is reloaded.
                if (leditmode !="") {
                    cmd1.CommandText="select * from aofltrgt";
                    leditmode="";
                    SqlDataReader dr = cmd1.ExecuteReader();
                    if (dr.Read()){
                        picsize=dr["picsize"].ToString();
                        filesize=dr["filesize"].ToString();
                        userno=dr["userno"].ToString();
                        try {
                            // A NULL or unconvertible edate makes Convert.ToDateTime throw, and
                            // the field then shows the day before today.
                            edate = Convert.ToDateTime(dr["edate"]).ToString("yyyy-MM-dd");
                        } catch {
                            edate=DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                        }
                    }
                    dr.Close();
                }
            } catch (SqlException ex) {
                // Only SqlException is caught here, and its message is written straight into the
                // page.
                Response.Write(ex.Message);
            } finally {
                SqlHelper.EndCommand(cmd1);
            }
        }

        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent(){    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
