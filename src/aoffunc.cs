namespace Aoffunc {
	using System.Text.RegularExpressions;

	public class aoffunc
	{
		/// <summary>Turns the UBB tags [b] [i] [u] [url] [url=…] [img] into HTML.</summary>
		public string UBBCode(string str)
		{
			RegexOptions i = RegexOptions.IgnoreCase;
			str = Regex.Replace(str, @"\[(/?[biu])\]", "<$1>", i);
			str = Regex.Replace(str, @"\[url\](.+?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$1</a>", i);
			str = Regex.Replace(str, @"\[url=(.+?)\](.+?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$2</a>", i);
			return Regex.Replace(str, @"\[img\](.+?)\[/img\]", "<img src=\"$1\" border=\"0\">", i);
		}
	}
}
