/*
 * IsTextAllowed accepts text made only of digits, commas and hyphens; empty text also passes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace WinClient.Helpers
{
	public class TextRules
	{
		public static bool IsTextAllowed( String text )
		{
			Regex regex = new Regex(@"[^0-9,-]+");   //regex that matches disallowed text
			return !regex.IsMatch( text );
		}
	}
}
