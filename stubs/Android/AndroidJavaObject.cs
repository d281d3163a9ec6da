// Stand-in for the Android device: the Java bridge; calls to com.common.appdata.AppDataManager go to the device stand-in.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected string m_strClassName;

		public void CallStatic(string methodName, params object[] args)
		{
			if (m_strClassName == "com.common.appdata.AppDataManager")
				com.common.appdata.AppDataManager.CallStatic(methodName, args);
			else
				EngineHost.Print("[device] " + m_strClassName + "." + methodName + " " + string.Join(" ", args));
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_strClassName = className;
		}
	}
}
