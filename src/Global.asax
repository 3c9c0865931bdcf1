<%@ Application Language="C#" %>
<script runat="server">
	// Stand-in for the ERP's sign-in: every new session is the member and database of web.config's appSettings.
	void Session_Start(object sender, EventArgs e)
	{
		foreach (string key in new string[] { "DBStr", "SERVERNAME", "USERNO" })
			Session[key] = System.Configuration.ConfigurationManager.AppSettings[key];
	}

	// Mono names the charset of a page only once it is set.
	void Application_BeginRequest(object sender, EventArgs e)
	{
		Response.Charset = "utf-8";
	}
</script>
