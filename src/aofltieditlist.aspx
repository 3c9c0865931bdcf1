<%@ Page language="c#" Inherits="renrato.alroto.LT.aofltieditlist" AutoEventWireup="false" %>
<%@ Import Namespace="System.Data" %>
<html><head><title>Thread</title><script src="lt.js"></script></head>
<body>
<h2><%=Server.HtmlEncode(lttopdesc)%></h2>
<table width="100%" border="1" bordercolor="#cccccc">
<% getrsdata(); if (dr.Read()) { %>
<tr><td width="2%" bordercolor="#ffffff"></td><td bordercolor="#ffffff"><h1><%=Server.HtmlEncode(dr["lttitle"].ToString())%></h1>
<%=Server.HtmlEncode(dr["username"].ToString())%> (<%=Server.HtmlEncode(dr["userno"].ToString())%>) <%=checkMail(dr["email"])%> <%=dr["createdt"]%></td><td width="2%" bordercolor="#ffffff"></td></tr>
<tr><td bordercolor="#ffffff"></td><td bordercolor="#ffffff"><%=code(dr["ltdesc"].ToString())%></td><td bordercolor="#ffffff"></td></tr>
<%=checkPicname1(dr["picname1"], dr["seqno"])%>
<%=checkPicname2(dr["picname2"], dr["seqno"])%>
<% } closeconnection(); getdataset(); %>
</table>
<h3>Votes: <span id="votesum"><%=rsvotends.Tables[0].Rows[0]["votesum"]%></span></h3>
<table id="votes"><% foreach (DataRow vote in rsvoteds.Tables[0].Rows) { %><tr><td><%=Server.HtmlEncode(vote["userno"].ToString())%></td><td><%=vote["votenum"]%></td></tr><% } %></table>
<% if (String.IsNullOrEmpty(isread)) { %><a href="aofltiedit.aspx?ltno=<%=Server.UrlEncode(ltno)%>">Reply</a><% } %>
<form runat="server">
<asp:DataGrid id="LTGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" ShowHeader="false" Width="100%">
<PagerStyle Mode="NumericPages" />
<Columns><asp:TemplateColumn><ItemTemplate><table width="100%" border="1" bordercolor="#cccccc">
<tr><td width="2%" bordercolor="#ffffff"></td><td bordercolor="#ffffff"><%# Server.HtmlEncode(Eval("username").ToString()) %> (<%# Server.HtmlEncode(Eval("userno").ToString()) %>) <%# checkMail(Eval("email")) %> <%# Eval("createdt") %>
<% if (String.IsNullOrEmpty(isread)) { %><a href="aofltiedit.aspx?ltno=<%# Eval("ltno") %>&seqno=<%# Eval("seqno") %>">Edit</a><% } %></td><td width="2%" bordercolor="#ffffff"></td></tr>
<tr><td bordercolor="#ffffff"></td><td bordercolor="#ffffff"><%# code(Eval("ltidesc").ToString()) %></td><td bordercolor="#ffffff"></td></tr>
<%# checkLB(Eval("lbtext"), Eval("ldatetime"), Eval("modiby")) %>
<%# checkPicname1(Eval("picname1"), Eval("seqno")) %>
<%# checkPicname2(Eval("picname2"), Eval("seqno")) %>
</table></ItemTemplate></asp:TemplateColumn></Columns>
</asp:DataGrid>
</form>
Pages: <%=pageCount%> <a href="aoflttopReply.aspx">Back</a>
</body></html>
