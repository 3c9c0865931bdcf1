<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflttopList" AutoEventWireup="false" %>
<html><head><title>Topics</title><script src="lt.js"></script></head>
<body>
<h1>Topics</h1>
<table id="list"></table>
<form id="f">Code <input name="lttopno"> Text <input name="lttopdesc"> <button>Add</button></form>
<a href="main_pack.aspx">Back</a>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>;
var f = document.forms.f;
ltList('list', ltGet('userno=' + encodeURIComponent(userno) + '&ltno='), function (r) {
  return '<tr><td><a href="aoflttopedit.aspx?lttopno=' + encodeURIComponent(r.lttopno) + '">' + esc(r.lttopno) + '</a></td><td>' + esc(r.lttopdesc) +
    '</td><td><button onclick="del(this.value)" value="' + esc(r.lttopno) + '">Delete</button></td></tr>';
});
function del(lttopno) {
  if (confirm('Delete this topic with its threads?') && ltSave('lt_lt_top', { leditmode: 3, lttopno: lttopno })) location.reload();
}
f.onsubmit = function () {
  if (ltSave('lt_lt_top', { leditmode: 1, lttopno: f.lttopno.value, lttopdesc: f.lttopdesc.value })) location.reload();
  return false;
};
</script>
</body></html>
