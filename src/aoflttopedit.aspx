<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflttopedit" AutoEventWireup="false" %>
<html><head><title>Topic</title><script src="lt.js"></script></head>
<body>
<h1>Topic <%=Server.HtmlEncode(lttopno)%></h1>
<form id="f">Text <input name="lttopdesc" size="60"> <button>Save</button></form>
<h2>Threads</h2>
<table id="list"></table>
<a id="add">New thread</a> <a href="aoflttopList.aspx">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
var lttopno = <%=HttpUtility.JavaScriptStringEncode(lttopno, true)%>, f = document.forms.f;
var topic = ltGet('userno=' + encodeURIComponent(userno) + '&ltno=' + encodeURIComponent(lttopno))[0] || {};
f.lttopdesc.value = topic.lttopdesc || '';
var edit = 'aoflthedit.aspx?lttopno=' + encodeURIComponent(lttopno) + '&lttopdesc=' + encodeURIComponent(f.lttopdesc.value);
document.getElementById('add').href = edit;
ltList('list', ltGet('winno=lt_lt_do&userno=' + encodeURIComponent(userno) + '&ltno=' + encodeURIComponent(lttopno)), function (r) {
  return '<tr><td><a href="' + edit + '&ltno=' + r.ltno + '">' + esc(r.lttitle) + '</a></td><td>' + esc(r.username || r.userno) + '</td><td>' + esc(r.createdt) + '</td></tr>';
});
f.onsubmit = function () {
  if (ltSave('lt_lt_top', { leditmode: 2, lttopno: lttopno, lttopdesc: f.lttopdesc.value })) location.reload();
  return false;
};
</script>
</body></html>
