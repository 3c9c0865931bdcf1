/*
 * Base page for the module's pages. Page_Load copies the session's DBStr into DBStr, or an empty
 * string when it is unset, and the overload taking func also stores func as CURFUNC1.
 * LoadLanguageTags reads the module's file under lang/, using the session's CURMODU when no module
 * is given, and fills the table that GetString reads. GetString gives an empty string until tags
 * are loaded or when the file is missing.
 */
namespace renrato.Components {
	using System.Collections;
	using System.Xml;

	/// <summary>
	/// Base of the module's pages: the session's database, the current function and the language tags.
	/// </summary>
	public class NoFlowPage : System.Web.UI.Page
	{
		protected string DBStr = "";
		protected string leditmode = "";
		private Hashtable tags = new Hashtable();

		protected void Page_Load()
		{
			DBStr = (string)Session["DBStr"] ?? "";
		}

		protected void Page_Load(string func)
		{
			Page_Load();
			Session["CURFUNC1"] = func;
		}

		protected void LoadLanguageTags()
		{
			LoadLanguageTags((string)Session["CURMODU"]);
		}

		protected void LoadLanguageTags(string module)
		{
			string file = Server.MapPath("lang/" + module + ".xml");
			if (!System.IO.File.Exists(file))
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			// Tags are keyed by element name, so a repeated tag keeps its last text.
			foreach (XmlNode tag in doc.DocumentElement.ChildNodes)
				tags[tag.Name] = tag.InnerText;
		}

		public string GetString(string key)
		{
			return (string)tags[key] ?? "";
		}
	}
}
