// Stand-in for the in-app browser plug-in: a page is shown as text on standard output and kept for a test to read; nobody signs in through it.
using System;

public static class InAppBrowser
{
	public class DisplayOptions
	{
		public bool displayURLAsPageTitle = true;
		public string pageTitle;
	}

	public static string CurrentPage { get; private set; }

	public static void LoadHTML(string html, DisplayOptions options)
	{
		CurrentPage = html;
		Console.WriteLine("[browser] " + (options != null && !options.displayURLAsPageTitle ? options.pageTitle : "(page)"));
		Console.WriteLine(html);
	}
}
