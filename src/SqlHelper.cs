/*
 * Two ways to reach SQL Server: GetCommand1 returns a command on a connection it leaves open,
 * which the caller must later pass to EndCommand, while ExecuteDataset builds its own connection,
 * fills a DataSet and disposes the connection before returning.
 */
namespace com.midarex.elvavan.DataAccessLayer {
	using System.Data;
	using System.Data.SqlClient;

	public class SqlHelper
	{
		/// <summary>A command on a newly opened connection; EndCommand closes it.</summary>
		public static SqlCommand GetCommand1(string connStr)
		{
			SqlConnection conn = new SqlConnection(connStr);
			conn.Open();
			return conn.CreateCommand();
		}

		public static void EndCommand(SqlCommand cmd)
		{
			cmd.Connection.Close();
		}

		public static DataSet ExecuteDataset(string connStr, CommandType type, string sql, params SqlParameter[] parameters)
		{
			DataSet ds = new DataSet();
			using (SqlConnection conn = new SqlConnection(connStr)) {
				SqlCommand cmd = new SqlCommand(sql, conn);
				cmd.CommandType = type;
				cmd.Parameters.AddRange(parameters);
				// Fill opens the closed connection and closes it again, so no Open is needed here.
				new SqlDataAdapter(cmd).Fill(ds);
			}
			return ds;
		}
	}
}
