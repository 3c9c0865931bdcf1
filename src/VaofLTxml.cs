/*
 * Serves the discussion board's tables as XML. Reads run one query through Read, with a single
 * value bound as @p, and answer with the DataSet's XML. Writes go through Save, which runs a Saver
 * delegate on one shared command for each Table element of the posted document. It answers with
 * the last key, or with the first exception's message. Bind fills each @name from the record's
 * field of that name, so the delegates use Set to add computed values such as seqno or now to the
 * record before binding.
 */
namespace renrato.Components.OF {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Security;
	using System.Text.RegularExpressions;
	using System.Xml;
	using com.midarex.elvavan.DataAccessLayer;

	/// <summary>
	/// The XML calls of the discussion board: reads answer DataSet XML; writes take one &lt;Table&gt; a record
	/// (leditmode 1 add, 2 modify, 3 delete) and answer &lt;rs&gt;key&lt;/rs&gt; or &lt;err&gt;message&lt;/err&gt;.
	/// </summary>
	public class VaofLTxml
	{
		/// <summary>The topics; the one topic when ltno is given.</summary>
		public static string GetItem2(string userno, string ltno, string DBStr)
		{
			return Read(DBStr, "select * from aoflttop" + (String.IsNullOrEmpty(ltno) ? "" : " where lttopno=@p") + " order by lttopno", ltno);
		}

		/// <summary>The threads of topic ltno, newest first.</summary>
		public static string GetItemlist(string userno, string ltno, string DBStr)
		{
			return Read(DBStr, "select * from aoflth_v where lttopno=@p order by createdt desc, ltno desc", ltno);
		}

		public static string GetItem(string userno, string ltno, string DBStr)
		{
			return Read(DBStr, "select * from aoflth_v where ltno=@p", ltno);
		}

		public static string GetItemRep(string seqno, string DBStr)
		{
			return Read(DBStr, "select * from aoflti_v where seqno=@p", seqno);
		}

		public static string GetRegItem(string userno, string DBStr)
		{
			return Read(DBStr, "select * from aofltreg where userno=@p", userno);
		}

		/// <summary>Topics; deleting one deletes its threads with their replies, votes and files.</summary>
		public static string SaveItem2(XmlDocument doc, string path, string DBStr)
		{
			return Save(doc, DBStr, delegate(SqlCommand cmd, XmlElement t, string mode) {
				if (mode == "1")
					Bind(cmd, t, "insert into aoflttop(lttopno,lttopdesc) values(@lttopno,@lttopdesc)").ExecuteNonQuery();
				if (mode == "2")
					Bind(cmd, t, "update aoflttop set lttopdesc=@lttopdesc where lttopno=@lttopno").ExecuteNonQuery();
				if (mode == "3") {
					// The topic's threads are found by the same lttopno, so their files, replies
					// and votes are removed before the topic row.
					DeleteThreads(cmd, t, path, "lttopno=@lttopno");
					Bind(cmd, t, "delete from aoflttop where lttopno=@lttopno").ExecuteNonQuery();
				}
				return Field(t, "lttopno");
			});
		}

		/// <summary>A thread; a new one's ltno is its seqno.</summary>
		public static string SaveItem(string xml, string path, string DBStr)
		{
			XmlDocument doc = new XmlDocument();
			// Without a resolver, LoadXml fetches no external DTD or entity named in the posted
			// text.
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			return Save(doc, DBStr, delegate(SqlCommand cmd, XmlElement t, string mode) {
				if (mode == "1") {
					// New threads draw from the run that replies use: with threads up to 40 and
					// replies up to 41, this thread gets seqno 42 and ltno 42. createdt is the
					// server's local time.
					Set(t, "seqno", NextSeqno(cmd, t));
					Set(t, "ltno", Field(t, "seqno"));
					Set(t, "createdt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Bind(cmd, t, "insert into aoflth(ltno,lttopno,lttitle,ltdesc,userno,createdt,seqno) values(@ltno,@lttopno,@lttitle,@ltdesc,@userno,@createdt,@seqno)").ExecuteNonQuery();
				}
				if (mode == "2")
					Bind(cmd, t, "update aoflth set lttitle=@lttitle,ltdesc=@ltdesc where ltno=@ltno").ExecuteNonQuery();
				if (mode == "3")
					DeleteThreads(cmd, t, path, "ltno=@ltno");
				return Field(t, "ltno");
			});
		}

		/// <summary>A reply; votenum &gt; 0 is saved as a vote of its author.</summary>
		public static string SaveItemlist(XmlDocument doc, string path, string DBStr)
		{
			return Save(doc, DBStr, delegate(SqlCommand cmd, XmlElement t, string mode) {
				Set(t, "now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				if (mode == "1") {
					Set(t, "seqno", NextSeqno(cmd, t));
					Bind(cmd, t, "insert into aoflti(seqno,ltno,ltidesc,userno,createdt) values(@seqno,@ltno,@ltidesc,@userno,@now)").ExecuteNonQuery();
				}
				if (mode == "2")
					Bind(cmd, t, "update aoflti set ltidesc=@ltidesc,lbtext='edited',ldatetime=@now,modiby=@userno where seqno=@seqno").ExecuteNonQuery();
				// A delete reads the file names before the row goes. Any other mode, add and
				// modify alike, also inserts a vote row when votenum parses to more than zero, so
				// resaving a reply with a vote adds a further row.
				if (mode == "3") {
					DeleteFiles(cmd, t, path, "select picname1,picname2 from aoflti where seqno=@seqno");
					Bind(cmd, t, "delete from aoflti where seqno=@seqno").ExecuteNonQuery();
				}
				else if (Int32.TryParse(Field(t, "votenum"), out int votenum) && votenum > 0)
					Bind(cmd, t, "insert into aofltvote(ltno,userno,votenum) values(@ltno,@userno,@votenum)").ExecuteNonQuery();
				return Field(t, "seqno");
			});
		}

		/// <summary>A member's name and e-mail: modified, or added when there is none.</summary>
		public static string SaveRegItem(XmlDocument doc, string DBStr)
		{
			return Save(doc, DBStr, delegate(SqlCommand cmd, XmlElement t, string mode) {
				// leditmode is not read: the update is tried first, and the insert runs only when
				// the update touched no row.
				if (Bind(cmd, t, "update aofltreg set username=@username,email=@email where userno=@userno").ExecuteNonQuery() == 0)
					Bind(cmd, t, "insert into aofltreg(userno,username,email) values(@userno,@username,@email)").ExecuteNonQuery();
				return Field(t, "userno");
			});
		}

		private static string Read(string DBStr, string sql, string value)
		{
			// A null value is bound as an empty string.
			return SqlHelper.ExecuteDataset(DBStr, CommandType.Text, sql, new SqlParameter("@p", value ?? "")).GetXml();
		}

		private delegate string Saver(SqlCommand cmd, XmlElement t, string mode);

		private static string Save(XmlDocument doc, string DBStr, Saver save)
		{
			SqlCommand cmd = null;
			try {
				cmd = SqlHelper.GetCommand1(DBStr);
				string key = "";
				foreach (XmlElement t in doc.GetElementsByTagName("Table"))
					key = save(cmd, t, Field(t, "leditmode"));
				return "<rs>" + SecurityElement.Escape(key) + "</rs>";
			} catch (Exception ex) {
				return "<err>" + SecurityElement.Escape(ex.Message) + "</err>";
			} finally {
				if (cmd != null)
					SqlHelper.EndCommand(cmd);
			}
		}

		private static string Field(XmlElement t, string name)
		{
			XmlElement e = t[name];
			return e == null ? "" : e.InnerText.Trim();
		}

		private static void Set(XmlElement t, string name, string value)
		{
			XmlElement e = t[name] ?? (XmlElement)t.AppendChild(t.OwnerDocument.CreateElement(name));
			e.InnerText = value;
		}

		/// <summary>Sets the command's text, with each @name in it taken from the record's field of that name.</summary>
		private static SqlCommand Bind(SqlCommand cmd, XmlElement t, string sql)
		{
			// One command serves every statement of a Save, so the parameters of the last
			// statement are cleared first.
			cmd.Parameters.Clear();
			cmd.CommandText = sql;
			// The match with its @ names the parameter, and the part after the @ names the field;
			// a repeated @name is bound once. For "where ltno=@ltno", @ltno gets the trimmed text
			// of the record's ltno child, or an empty string.
			foreach (Match m in Regex.Matches(sql, @"@(\w+)"))
				if (!cmd.Parameters.Contains(m.Value))
					cmd.Parameters.AddWithValue(m.Value, Field(t, m.Groups[1].Value));
			return cmd;
		}

		/// <summary>Threads and replies share one run of seqno, since their files are named by it in one folder.</summary>
		private static string NextSeqno(SqlCommand cmd, XmlElement t)
		{
			// The result is the highest seqno over threads and replies plus one, or 1 when both
			// are empty: threads up to 7 and replies up to 9 give 10. The text has no @name, so
			// Bind only sets it.
			return Convert.ToString(Bind(cmd, t, "select coalesce(max(seqno),0)+1 from (select seqno from aoflth union all select seqno from aoflti) a").ExecuteScalar());
		}

		private static void DeleteThreads(SqlCommand cmd, XmlElement t, string path, string where)
		{
			// where is a condition on aoflth with parameters from the record; ltnos selects the
			// replies and votes of the threads it matches.
			string ltnos = " where ltno in (select ltno from aoflth where " + where + ")";
			// The file names are read before any row goes, and votes and replies are deleted
			// before the threads, since both the file query and ltnos find them through the aoflth
			// rows.
			DeleteFiles(cmd, t, path, "select picname1,picname2 from aoflth where " + where + " union all select picname1,picname2 from aoflti" + ltnos);
			Bind(cmd, t, "delete from aofltvote" + ltnos).ExecuteNonQuery();
			Bind(cmd, t, "delete from aoflti" + ltnos).ExecuteNonQuery();
			Bind(cmd, t, "delete from aoflth where " + where).ExecuteNonQuery();
		}

		private static void DeleteFiles(SqlCommand cmd, XmlElement t, string path, string sql)
		{
			List<string> names = new List<string>();
			using (SqlDataReader dr = Bind(cmd, t, sql).ExecuteReader())
				while (dr.Read())
					names.AddRange(new string[] { dr[0].ToString().Trim(), dr[1].ToString().Trim() });
			foreach (string name in names)
				if (name.Length > 0)
					File.Delete(path + "\\" + name);
		}
	}
}
