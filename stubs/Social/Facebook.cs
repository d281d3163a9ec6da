// Stand-in for the Facebook and Twitter SDKs: Facebook login and feed share succeed for a test user (FACEBOOK_TEST_USER).
using System;

namespace Social
{
	public static class Facebook
	{
		public const string DEFAULT_TEST_USER = "100000000000001";

		private static string m_strUserId = DEFAULT_TEST_USER;

		public static void Init()
		{
			m_strUserId = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER") ?? DEFAULT_TEST_USER;
		}

		public static void Login(Action<string> a_cb)
		{
			a_cb("<rc>1</rc><userid>" + m_strUserId + "</userid>");
		}

		public static void FeedShare(string a_strParams, Action<string> a_cb)
		{
			Console.WriteLine("Facebook feed share (" + m_strUserId + "): " + a_strParams);
			a_cb("<rc>1</rc>");
		}
	}
}
