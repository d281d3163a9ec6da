// Stand-in for the Facebook and Twitter SDKs: a tweet succeeds for the test user.
using System;

namespace Social
{
	public static class Twitter
	{
		public static void Init()
		{
		}

		public static void PostStatusUpdate(string a_strText, byte[] a_image, Action<string> a_cb)
		{
			Console.WriteLine("Twitter post: " + a_strText + (a_image == null ? "" : " [image " + a_image.Length + " bytes]"));
			a_cb("<rc>1</rc>");
		}
	}
}
