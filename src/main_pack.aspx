<%@ Page language="c#" %>
<html><head><title>LT</title><script src="lt.js"></script></head>
<body>
<h1>Discussion board</h1>
<ul>
<li><a href="aoflttopList.aspx">Set up topics and threads</a></li>
<li><a href="aoflttopReply.aspx">Take part</a></li>
<li><a href="aofltaccbyedit.aspx">Settings</a></li>
</ul>
<h2>Your registration (<%=Server.HtmlEncode((string)Session["USERNO"])%>)</h2>
<form id="f">Name <input name="username"> E-mail <input name="email"> <button>Save</button> <span id="msg"></span></form>
<script>
var userno = <%=HttpUtility.JavaScriptStringEncode((string)Session["USERNO"], true)%>, f = document.forms.f;
var reg = ltGet('winno=lt_lt_reg&userno=' + encodeURIComponent(userno))[0] || {};
f.username.value = reg.username || '';
f.email.value = reg.email || '';
f.onsubmit = function () {
  if (ltSave('lt_lt_reg', { leditmode: reg.userno ? 2 : 1, userno: userno, username: f.username.value, email: f.email.value }))
    document.getElementById('msg').textContent = 'Saved.';
  return false;
};
</script>
</body></html>
