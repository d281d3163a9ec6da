// Stand-in for the Unity engine: the player loop (frames, object life, coroutines, Invoke, Destroy, Instantiate,
// placeholder prefab content) and the typed commands of the console (look, tap, click, type, drag, press, release, key, touch, wait, quit).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		const float FRAME_TIME = 1f / 30f;
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class Invocation
		{
			public MonoBehaviour owner;
			public string strMethod;
			public float fTime;
		}

		static readonly Assembly s_engine = typeof(Object).Assembly;
		static List<Transform> s_ltRoots = new List<Transform>();
		static List<Transform> s_ltPrefabs = new List<Transform>();
		static ConcurrentQueue<Action> s_queue = new ConcurrentQueue<Action>();
		static List<Coroutine> s_ltCoroutines = new List<Coroutine>();
		static List<Invocation> s_ltInvokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> s_ltDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> s_dicMethods = new Dictionary<string, MethodInfo>();
		static int s_nStamp;
		static int s_nFrame;
		static bool s_bEscapePending;
		static bool s_bTouchPending;
		static GameObject s_objPressed;
		static TextWriter s_out = Console.Out;
		static TextWriter s_capture;
		static string s_strPersistentDataPath;

		// 화면: 시작 코드가 뷰/팝업 스택을 준다 (없으면 활성 루트 오브젝트)
		public static Func<List<GameObject>> ScreenObjects;
		public static Func<string> ScreenHeader;

		public static bool IsQuit;

		public static string PersistentDataPath
		{
			get
			{
				if (s_strPersistentDataPath == null)
					s_strPersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
				return s_strPersistentDataPath;
			}
			set { s_strPersistentDataPath = value; }
		}

		// ---- 바깥에서 쓰는 것 ----

		public static void Post(Action a)
		{
			s_queue.Enqueue(a);
		}

		// 명령 출력 (Execute 중이면 그 결과로)
		public static void Print(string line)
		{
			(s_capture ?? s_out).WriteLine(line);
		}

		// 씬 밖의 프리팹: Awake/Start/Update 없음, Find 에 안 보임
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			s_ltRoots.Remove(go.m_transform);
			go.m_bPrefab = true;
			s_ltPrefabs.Add(go.m_transform);
			return go;
		}

		public static void Frame()
		{
			if (IsQuit)
				return;
			Action a;
			while (s_queue.TryDequeue(out a))
				Guard(a);
			s_nFrame++;
			// Game time steps by a fixed 1/30 s each frame, scaled by timeScale and capped by
			// maximumDeltaTime, however long the frame took in real time; Unity's deltaTime
			// follows the measured frame time.
			Time.s_fDeltaTime = Math.Min(FRAME_TIME, Time.maximumDeltaTime) * Time.timeScale;
			Time.s_fTime += Time.s_fDeltaTime;
			Input.s_bEscapeDown = s_bEscapePending;
			s_bEscapePending = false;
			Input.s_bMouseUp = Input.s_bMouseDown;
			Input.s_bMouseDown = s_bTouchPending;
			s_bTouchPending = false;

			List<MonoBehaviour> lt = LiveBehaviours();
			foreach (MonoBehaviour mb in lt)
			{
				if (!mb.m_bStarted && IsRunning(mb))
				{
					mb.m_bStarted = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in lt)
			{
				if (mb.m_bStarted && IsRunning(mb))
					Call(mb, "FixedUpdate");
			}
			foreach (MonoBehaviour mb in lt)
			{
				if (mb.m_bStarted && IsRunning(mb))
					Call(mb, "Update");
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in lt)
			{
				if (mb.m_bStarted && IsRunning(mb))
					Call(mb, "LateUpdate");
			}
			RunCoroutines(true);
			RunDestroys();
			Input.s_bEscapeDown = false;
		}

		// 30fps 로 실제 시간만큼 프레임을 돌린다
		public static void Wait(float seconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			int nFrames = (int)Math.Ceiling(seconds / FRAME_TIME - 0.001);
			for (int i = 0; i < nFrames && !IsQuit; i++)
			{
				Frame();
				Pace(sw, i + 1);
			}
		}

		static void Pace(Stopwatch sw, long nFrames)
		{
			int nSleep = (int)(nFrames * 1000 / 30 - sw.ElapsedMilliseconds);
			if (nSleep > 0)
				Thread.Sleep(nSleep);
		}

		public static string Execute(string commandLine)
		{
			StringWriter sw = new StringWriter();
			TextWriter prev = s_capture;
			s_capture = sw;
			try
			{
				RunCommand(commandLine.Trim());
			}
			catch (Exception e)
			{
				PrintException(e);
				Print("error: " + e.GetType().Name + ": " + e.Message);
			}
			finally
			{
				s_capture = prev;
			}
			return sw.ToString();
		}

		// 표준 입력 줄을 읽는 스레드 + 프레임 루프; 한 프레임에 명령 하나
		public static void Run(TextReader input, TextWriter output)
		{
			TextWriter prevOut = s_out;
			s_out = output;
			ConcurrentQueue<string> qLines = new ConcurrentQueue<string>();
			bool bEnd = false;
			Thread reader = new Thread(() =>
			{
				string strLine;
				while ((strLine = input.ReadLine()) != null)
					qLines.Enqueue(strLine);
				Volatile.Write(ref bEnd, true);
			});
			reader.IsBackground = true;
			reader.Start();
			Stopwatch sw = Stopwatch.StartNew();
			long nFrames = 0;
			while (!IsQuit)
			{
				string strLine;
				if (qLines.TryDequeue(out strLine))
				{
					output.Write(Execute(strLine));
					output.Flush();
					sw.Restart();
					nFrames = 0;
				}
				else if (Volatile.Read(ref bEnd) && qLines.IsEmpty)
					break;
				Frame();
				output.Flush();
				Pace(sw, ++nFrames);
			}
			output.Flush();
			s_out = prevOut;
		}

		public static void Reset()
		{
			foreach (Transform t in s_ltRoots.ToArray())
				MarkDestroyed(t.m_gameObject);
			foreach (Transform t in s_ltPrefabs.ToArray())
				MarkDestroyed(t.m_gameObject);
			s_ltRoots.Clear();
			s_ltPrefabs.Clear();
			Action a;
			while (s_queue.TryDequeue(out a))
			{
			}
			s_ltCoroutines.Clear();
			s_ltInvokes.Clear();
			s_ltDestroys.Clear();
			s_bEscapePending = false;
			Input.s_bEscapeDown = false;
			s_bTouchPending = false;
			s_objPressed = null;
			Input.s_bMouseDown = false;
			Input.s_bMouseUp = false;
			IsQuit = false;
			ScreenObjects = null;
			ScreenHeader = null;
			Time.s_fTime = 0f;
			Time.timeScale = 1f;
			EventSystems.EventSystem.current = null;
			PlayerPrefs.ResetCache();
		}

		// ---- 오브젝트 트리 ----

		internal static int NextStamp()
		{
			return ++s_nStamp;
		}

		internal static void OnCreated(GameObject go)
		{
			go.m_nStamp = NextStamp();
			s_ltRoots.Add(go.m_transform);
		}

		internal static List<Transform> SiblingsOf(Transform t)
		{
			if (t.m_parent != null)
				return t.m_parent.m_ltChildren;
			return t.m_gameObject.m_bPrefab ? s_ltPrefabs : s_ltRoots;
		}

		internal static void Reparent(Transform t, Transform p)
		{
			for (Transform q = p; q != null; q = q.m_parent)
			{
				if (q == t)
					return;
			}
			bool bWas = t.m_gameObject.activeInHierarchy;
			SiblingsOf(t).Remove(t);
			t.m_parent = p;
			SiblingsOf(t).Add(t);
			OnHierarchyChanged(t.m_gameObject, bWas);
		}

		internal static Transform MakeChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			go.m_transform.SetParent(parent, false);
			return go.m_transform;
		}

		// 켜지면 Awake, 꺼지면 코루틴 정지 (Unity 와 같음)
		internal static void OnHierarchyChanged(GameObject go, bool bWas)
		{
			bool bNow = go.activeInHierarchy;
			if (bNow == bWas)
				return;
			List<MonoBehaviour> lt = new List<MonoBehaviour>();
			Collect<MonoBehaviour>(go, !bNow, false, lt);
			foreach (MonoBehaviour mb in lt)
			{
				if (bNow && !mb.m_bAwoken && !mb.m_bDestroyed && mb.m_gameObject.activeInHierarchy)
					DoAwake(mb);
				else if (!bNow)
					StopCoroutines(mb);
			}
		}

		internal static void Collect<T>(GameObject go, bool includeInactive, bool bFirst, List<T> lt)
		{
			if (!includeInactive && !go.m_bActiveSelf)
				return;
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (c is T && !c.m_bDestroyed)
				{
					lt.Add((T)(object)c);
					if (bFirst)
						return;
				}
			}
			foreach (Transform t in go.m_transform.m_ltChildren.ToArray())
			{
				Collect(t.m_gameObject, includeInactive, bFirst, lt);
				if (bFirst && lt.Count > 0)
					return;
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> lt = new List<MonoBehaviour>();
			foreach (Transform t in s_ltRoots.ToArray())
				Collect(t.m_gameObject, false, false, lt);
			return lt;
		}

		static bool IsRunning(MonoBehaviour mb)
		{
			return !mb.m_bDestroyed && mb.m_bAwoken && mb.enabled && mb.m_gameObject.activeInHierarchy;
		}

		internal static GameObject Find(string name)
		{
			List<Transform> lt = new List<Transform>();
			foreach (Transform t in s_ltRoots.ToArray())
				Collect(t.m_gameObject, false, false, lt);
			foreach (Transform t in lt)
			{
				if (name.IndexOf('/') < 0 ? t.name == name : ("/" + PathOf(t.m_gameObject)).EndsWith(name.StartsWith("/") ? name : "/" + name))
					return t.m_gameObject;
			}
			return null;
		}

		internal static T FindFirst<T>() where T : Component
		{
			List<T> lt = new List<T>();
			foreach (Transform t in s_ltRoots.ToArray())
			{
				Collect(t.m_gameObject, false, true, lt);
				if (lt.Count > 0)
					return lt[0];
			}
			return null;
		}

		static string PathOf(GameObject go)
		{
			string strPath = go.name;
			for (Transform t = go.m_transform.m_parent; t != null; t = t.m_parent)
				strPath = t.name + "/" + strPath;
			return strPath;
		}

		// 엔진 컴포넌트 (없으면 만들어도 되는 것)
		internal static bool IsEngineComponent(Type type)
		{
			return type.Assembly == s_engine && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(type);
		}

		internal static Component AddComponent(GameObject go, Type type, bool bAwake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_ltComponents.Add(c);
			if (bAwake && c is MonoBehaviour && go.activeInHierarchy)
				DoAwake((MonoBehaviour)c);
			return c;
		}

		// ---- MonoBehaviour 의 삶 ----

		static void DoAwake(MonoBehaviour mb)
		{
			mb.m_bAwoken = true;
			mb.m_nStamp = NextStamp();
			if (mb.GetType().Assembly != s_engine)
				FillPlaceholders(mb);
			Call(mb, "Awake");
		}

		static MethodInfo FindMethod(Type type, string name, int nParams, object arg)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(ALL))
				{
					if (m.Name != name || m.GetParameters().Length != nParams)
						continue;
					if (nParams == 0 || (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
						return m;
				}
			}
			return null;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			string strKey = mb.GetType().FullName + ":" + name;
			MethodInfo m;
			if (!s_dicMethods.TryGetValue(strKey, out m))
				s_dicMethods[strKey] = m = FindMethod(mb.GetType(), name, 0, null);
			if (m != null)
				Guard(() => Invoke(mb, m, null));
		}

		// 게임 코드의 예외를 그대로 던진다 (IEnumerator 를 돌려주면 코루틴으로)
		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object r;
			try
			{
				r = m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (r is IEnumerator && m.ReturnType == typeof(IEnumerator))
				StartCoroutine(mb, (IEnumerator)r);
		}

		static void PrintException(Exception e)
		{
			Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
		}

		// 예외는 Unity 콘솔처럼 표준 오류로 내고 계속한다
		static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				PrintException(e);
			}
		}

		internal static void SendMessage(GameObject go, string name, object value, bool bHasValue)
		{
			if (!go.activeInHierarchy)
				return;
			bool bFound = false;
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_bDestroyed)
					continue;
				MethodInfo m = bHasValue ? FindMethod(c.GetType(), name, 1, value) : null;
				object[] args = m != null ? new object[] { value } : null;
				if (m == null)
					m = FindMethod(c.GetType(), name, 0, null);
				if (m == null)
					continue;
				bFound = true;
				Guard(() => Invoke((MonoBehaviour)c, m, args));
			}
			if (!bFound)
				Console.Error.WriteLine("SendMessage " + name + " has no receiver!");
		}

		internal static void Invoke(MonoBehaviour mb, string name, float time)
		{
			Invocation inv = new Invocation();
			inv.owner = mb;
			inv.strMethod = name;
			inv.fTime = Time.s_fTime + time;
			s_ltInvokes.Add(inv);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_ltInvokes.ToArray())
			{
				if (inv.fTime > Time.s_fTime)
					continue;
				s_ltInvokes.Remove(inv);
				if (inv.owner.m_bDestroyed)
					continue;
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.strMethod, 0, null);
				if (m == null)
					Console.Error.WriteLine("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.strMethod + " couldn't be called.");
				else
					Guard(() => Invoke(inv.owner, m, null));
			}
		}

		// ---- 코루틴 ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.m_gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = mb;
			co.m_routine = routine;
			s_ltCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = value != null ? FindMethod(mb.GetType(), name, 1, value) : null;
			object[] args = m != null ? new object[] { value } : null;
			if (m == null)
				m = FindMethod(mb.GetType(), name, 0, null);
			if (m == null)
			{
				Console.Error.WriteLine("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			return StartCoroutine(mb, routine);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_ltCoroutines)
			{
				if (co.m_owner == (object)mb)
					co.m_bDone = true;
			}
		}

		static void Step(Coroutine co)
		{
			co.m_nFrame = s_nFrame;
			bool bNext;
			try
			{
				bNext = co.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				PrintException(e);
				bNext = false;
			}
			if (!bNext || co.m_bDone)
			{
				co.m_bDone = true;
				return;
			}
			object y = co.m_routine.Current;
			co.m_wait = y;
			if (y is WaitForSeconds)
				co.m_fWaitUntil = Time.s_fTime + ((WaitForSeconds)y).m_fSeconds;
			else if (y is IEnumerator)
				co.m_wait = StartCoroutine(co.m_owner, (IEnumerator)y);
		}

		static void RunCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine co in s_ltCoroutines.ToArray())
			{
				if (co.m_bDone)
					continue;
				if (co.m_owner.m_bDestroyed)
				{
					co.m_bDone = true;
					continue;
				}
				object w = co.m_wait;
				bool bReady;
				if (w is WaitForEndOfFrame)
					bReady = bEndOfFrame;
				else if (bEndOfFrame || co.m_nFrame == s_nFrame)
					bReady = false;
				else if (w is WaitForSeconds)
					bReady = Time.s_fTime >= co.m_fWaitUntil;
				else if (w is Coroutine)
					bReady = ((Coroutine)w).m_bDone;
				else if (w is AsyncOperation)
					bReady = ((AsyncOperation)w).isDone;
				else
					bReady = true;
				if (bReady)
					Step(co);
			}
			s_ltCoroutines.RemoveAll(co => co.m_bDone);
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj))
				return;
			s_ltDestroys.Add(new KeyValuePair<Object, float>(obj, Time.s_fTime + t));
		}

		static void RunDestroys()
		{
			for (;;)
			{
				int i = s_ltDestroys.FindIndex(p => p.Value <= Time.s_fTime);
				if (i < 0)
					return;
				Object obj = s_ltDestroys[i].Key;
				s_ltDestroys.RemoveAt(i);
				if (!obj.m_bDestroyed)
					DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				List<MonoBehaviour> lt = new List<MonoBehaviour>();
				Collect(go, true, false, lt);
				foreach (MonoBehaviour mb in lt)
				{
					if (mb.m_bAwoken)
						Call(mb, "OnDestroy");
				}
				SiblingsOf(go.m_transform).Remove(go.m_transform);
				go.m_transform.m_parent = null;
				MarkDestroyed(go);
			}
			else if (c != null && !(c is Transform))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_bAwoken)
					Call(mb, "OnDestroy");
				c.m_gameObject.m_ltComponents.Remove(c);
				c.m_bDestroyed = true;
			}
			else if (c == null)
				obj.m_bDestroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_bDestroyed = true;
			foreach (Component c in go.m_ltComponents)
				c.m_bDestroyed = true;
			foreach (Transform t in go.m_transform.m_ltChildren)
				MarkDestroyed(t.m_gameObject);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool bPlace, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject goSrc = original as GameObject;
			if (goSrc == null && original is Component)
				goSrc = ((Component)original).m_gameObject;
			if (goSrc == null)
				return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject goCopy = CopyTree(goSrc, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, 0);
			}
			goCopy.name = goSrc.name + "(Clone)";
			if (bPlace)
			{
				goCopy.m_transform.position = position;
				goCopy.m_transform.rotation = rotation;
			}
			OnHierarchyChanged(goCopy, false);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(src.name);
			copy.m_bActiveSelf = src.m_bActiveSelf;
			map[src] = copy;
			map[src.m_transform] = copy.m_transform;
			if (parent != null)
			{
				s_ltRoots.Remove(copy.m_transform);
				copy.m_transform.m_parent = parent;
				parent.m_ltChildren.Add(copy.m_transform);
			}
			foreach (Component c in src.m_ltComponents)
			{
				if (!(c is Transform) && !c.m_bDestroyed)
					map[c] = AddComponent(copy, c.GetType(), false);
			}
			foreach (Transform t in src.m_transform.m_ltChildren)
			{
				if (!t.m_bDestroyed)
					CopyTree(t.m_gameObject, copy.m_transform, map);
			}
			return copy;
		}

		// Unity 직렬화 규칙: public 또는 [SerializeField], static/readonly/[NonSerialized] 제외 (엔진 타입은 상태 전부)
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			return f.DeclaringType.Assembly == s_engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int nDepth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ALL))
				{
					object v;
					if (IsSerialized(f) && TryCopyValue(f.GetValue(src), f.FieldType, map, nDepth, out v))
						f.SetValue(dst, v);
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsGenericType && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Events.UnityEventBase).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
		}

		// Unity 처럼: 기본 생성자가 있으면 쓰고, 없으면 빈 객체
		static object New(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static bool TryCopyValue(object v, Type ft, Dictionary<object, object> map, int nDepth, out object r)
		{
			r = v;
			if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && !ft.IsGenericType))
				return true;
			if (typeof(Object).IsAssignableFrom(ft))
			{
				object mapped;
				if (v != null && map.TryGetValue(v, out mapped))
					r = mapped;
				return true;
			}
			if (nDepth > 7)
				return false;
			if (ft.IsArray && ft.GetArrayRank() == 1)
			{
				Type et = ft.GetElementType();
				if (v == null)
					return true;
				Array arr = (Array)v;
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e;
					if (!TryCopyValue(arr.GetValue(i), et, map, nDepth + 1, out e))
						return false;
					copy.SetValue(e, i);
				}
				r = copy;
				return true;
			}
			if (IsList(ft))
			{
				Type et = ft.GetGenericArguments()[0];
				if (v == null)
					return true;
				IList copy = (IList)Activator.CreateInstance(ft);
				foreach (object o in (IList)v)
				{
					object e;
					if (!TryCopyValue(o, et, map, nDepth + 1, out e))
						return false;
					copy.Add(e);
				}
				r = copy;
				return true;
			}
			if (v is Events.UnityEventBase)
			{
				r = ((Events.UnityEventBase)v).CopyPersistent(o => { object m; return map.TryGetValue(o, out m) ? m : o; });
				return true;
			}
			if (IsSerializableClass(ft))
			{
				if (v == null)
					return true;
				object copy = New(v.GetType());
				CopyFields(v, copy, map, nDepth + 1);
				r = copy;
				return true;
			}
			return false;
		}

		// ---- 자리표시 프리팹 내용 ----

		static bool IsPlaceholderType(Type t)
		{
			return t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) || IsEngineComponent(t) || t == typeof(Sprite);
		}

		// Awake 직전: 비어 있는 엔진 타입 필드를 이름이 같은 자식으로 채운다
		static void FillPlaceholders(MonoBehaviour mb)
		{
			// Unity leaves an unassigned object reference null, but this stub fills it just before
			// each Awake of a game behaviour, clones included. A null serialized GameObject,
			// Transform, engine component or Sprite field is set from a child of the behaviour's
			// object named as the field: the child itself, its Transform, or its GetComponent
			// result for the field's type. The child is reused if one has that name, or made if
			// not, and a Sprite is a new 1x1 one instead. A null or destroyed entry of such an
			// array or list gets a child named field plus index, so a null second entry of icons
			// gets the child icons1.
			for (Type t = mb.GetType(); t != null && t.Assembly != s_engine; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ALL))
				{
					if (!IsSerialized(f))
						continue;
					Type ft = f.FieldType;
					object v = f.GetValue(mb);
					if (v == null)
					{
						if (IsPlaceholderType(ft))
							f.SetValue(mb, Placeholder(mb.m_gameObject.m_transform, f.Name, ft));
						else if (ft.IsArray && ft.GetArrayRank() == 1)
							f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
						else if (IsList(ft))
							f.SetValue(mb, Activator.CreateInstance(ft));
						else if (ft == typeof(string))
							f.SetValue(mb, "");
						else if (IsSerializableClass(ft))
							f.SetValue(mb, New(ft));
					}
					else if (v is IList && (ft.IsArray || IsList(ft)))
					{
						Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
						IList lt = (IList)v;
						if (!IsPlaceholderType(et))
							continue;
						for (int i = 0; i < lt.Count; i++)
						{
							if (lt[i] == null || ((lt[i] is Object) && Object.IsNull((Object)lt[i])))
								lt[i] = Placeholder(mb.m_gameObject.m_transform, f.Name + i, et);
						}
					}
				}
			}
		}

		static object Placeholder(Transform parent, string name, Type t)
		{
			if (t == typeof(Sprite))
				return Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			GameObject go = null;
			foreach (Transform child in parent.m_ltChildren)
			{
				if (child.name == name)
					go = child.m_gameObject;
			}
			if (go == null)
				go = MakeChild(parent, name).m_gameObject;
			if (t == typeof(GameObject))
				return go;
			if (typeof(Transform).IsAssignableFrom(t))
				return go.m_transform;
			return go.GetComponent(t);
		}

		// ---- 입력한 명령 ----

		static void RunCommand(string line)
		{
			if (line.Length == 0)
				return;
			string[] arr = line.Split(new char[] { ' ' }, 2);
			string strRest = arr.Length > 1 ? arr[1].Trim() : "";
			switch (arr[0])
			{
				case "look":
					Look();
					break;
				case "tap":
					Tap(strRest);
					break;
				case "click":
					Click(strRest);
					break;
				case "type":
					TypeText(strRest);
					break;
				case "drag":
					Drag(strRest);
					break;
				case "press":
					Press(strRest);
					break;
				case "release":
					// 누르고 있던 것을 뗀다
					if (s_objPressed == null)
						Print("error: nothing pressed");
					else
					{
						SendPointer<EventSystems.IPointerUpHandler>(s_objPressed, h => h.OnPointerUp(new EventSystems.PointerEventData()));
						Print("ok");
					}
					s_objPressed = null;
					break;
				case "key":
					if (strRest == "escape")
					{
						s_bEscapePending = true;
						Print("ok");
					}
					else
						Print("error: unknown key " + strRest);
					break;
				case "touch":
					// 화면을 한 번 누른다: 한 프레임 눌림(down), 다음 프레임 뗌(up); 위치는 x y (기본: 화면 가운데)
					string[] arPos = strRest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					float fX, fY;
					if (arPos.Length == 2 && float.TryParse(arPos[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fX) && float.TryParse(arPos[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fY))
						Input.s_vtMousePosition = new Vector3(fX, fY, 0f);
					else
						Input.s_vtMousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
					s_bTouchPending = true;
					Print("ok");
					break;
				case "wait":
					float f;
					if (float.TryParse(strRest, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
						Wait(f);
					else
						Print("error: wait seconds");
					break;
				case "quit":
					IsQuit = true;
					break;
				default:
					Print("error: unknown command " + arr[0]);
					break;
			}
		}

		static void Look()
		{
			if (ScreenHeader != null)
				Print(ScreenHeader());
			List<GameObject> ltObjects = new List<GameObject>();
			if (ScreenObjects != null)
				ltObjects = ScreenObjects();
			else
			{
				foreach (Transform t in s_ltRoots)
					ltObjects.Add(t.m_gameObject);
			}
			foreach (GameObject go in ltObjects)
			{
				if (Object.IsNull(go) || !go.activeInHierarchy)
					continue;
				Print(PathOf(go));
				List<Component> lt = new List<Component>();
				Collect(go, false, false, lt);
				foreach (Component c in lt)
				{
					if (c is Behaviour && !((Behaviour)c).enabled)
						continue;
					string strPath = PathOf(c.m_gameObject);
					if (c is InputField)
						Print("  [input] " + strPath + ": " + Quote(((InputField)c).text));
					else if (c is Text && !string.IsNullOrEmpty(((Text)c).text))
						Print("  " + strPath + ": " + Quote(((Text)c).text));
					else if (c is TMPro.TMP_Text && !string.IsNullOrEmpty(((TMPro.TMP_Text)c).text))
						Print("  " + strPath + ": " + Quote(((TMPro.TMP_Text)c).text));
					else if (c is Button)
						Print("  [button] " + strPath + (((Button)c).interactable ? "" : " (disabled)"));
					else if (c is Slider)
						Print("  [slider] " + strPath + ": " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture));
					else if (c is SpriteRenderer && ((SpriteRenderer)c).sprite != null && !string.IsNullOrEmpty(((SpriteRenderer)c).sprite.name))
						Print("  [sprite] " + strPath + ": " + ((SpriteRenderer)c).sprite.name);
				}
			}
		}

		static string Quote(string str)
		{
			return "\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
		}

		// 가장 최근에 만들어졌거나 켜진 것 (자신과 부모들 중 최댓값)
		static int Recency(Component c)
		{
			int n = c is MonoBehaviour ? ((MonoBehaviour)c).m_nStamp : 0;
			for (Transform t = c.m_gameObject.m_transform; t != null; t = t.m_parent)
				n = Math.Max(n, t.m_gameObject.m_nStamp);
			return n;
		}

		static T Topmost<T>(Predicate<T> match) where T : Component
		{
			List<T> lt = new List<T>();
			foreach (Transform t in s_ltRoots.ToArray())
				Collect(t.m_gameObject, false, false, lt);
			T best = null;
			foreach (T c in lt)
			{
				if (match(c) && (best == null || Recency(c) >= Recency(best)))
					best = c;
			}
			return best;
		}

		static bool NameMatches(Component c, string name)
		{
			return c.name == name || ("/" + PathOf(c.m_gameObject)).EndsWith("/" + name.TrimStart('/'));
		}

		static void Tap(string strRest)
		{
			string[] arr = strRest.Split(new char[] { ' ' }, 2);
			int nDot = arr[0].LastIndexOf('.');
			if (nDot <= 0)
			{
				Print("error: tap Class.Method [arg]");
				return;
			}
			string strClass = arr[0].Substring(0, nDot);
			string strMethod = arr[0].Substring(nDot + 1);
			MonoBehaviour target = Topmost<MonoBehaviour>(mb =>
			{
				for (Type t = mb.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == strClass)
						return mb.m_bAwoken;
				}
				return false;
			});
			if (target == null)
			{
				Print("error: no active " + strClass);
				return;
			}
			MethodInfo m0 = null, m1 = null;
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != strMethod)
					continue;
				if (m.GetParameters().Length == 0)
					m0 = m;
				else if (Array.TrueForAll(m.GetParameters(), p => p.Position == 0 || p.IsOptional) && (m1 == null || m.GetParameters()[0].ParameterType == (IsInt(arr) ? typeof(int) : typeof(string))))
					m1 = m;
			}
			MethodInfo method = arr.Length > 1 ? (m1 ?? m0) : (m0 ?? m1);
			if (method == null)
			{
				Print("error: no method " + strClass + "." + strMethod);
				return;
			}
			try
			{
				Invoke(target, method, TapArgs(method, arr.Length > 1 ? arr[1] : null));
				Print("ok");
			}
			catch (Exception e)
			{
				PrintException(e);
				Print("error: " + e.GetType().Name + ": " + e.Message);
			}
		}

		static bool IsInt(string[] arr)
		{
			int n;
			return arr.Length > 1 && int.TryParse(arr[1], out n);
		}

		// int 로 읽히면 int, 아니면 문자열; 인자가 없으면 기본값
		static object[] TapArgs(MethodInfo method, string strArg)
		{
			object[] args = null;
			if (method.GetParameters().Length > 0)
			{
				ParameterInfo p = method.GetParameters()[0];
				Type pt = p.ParameterType;
				int n;
				object arg = int.TryParse(strArg, out n) ? (object)n : strArg;
				if (strArg == null)
					arg = p.HasDefaultValue ? p.DefaultValue : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
				else if (pt == typeof(string))
					arg = strArg;
				else if (pt.IsEnum)
					arg = Enum.Parse(pt, strArg, true);
				else if (pt.IsPrimitive)
					arg = Convert.ChangeType(strArg, pt, CultureInfo.InvariantCulture);
				// the parameters after the first keep their defaults
				args = Array.ConvertAll(method.GetParameters(), q => q.Position == 0 ? arg : q.DefaultValue);
			}
			return args;
		}

		// the topmost active T with that object name or path; Name#n: the n-th of those that share a name (clones of one prefab), in screen order
		static T Named<T>(string strName, Predicate<T> match) where T : Component
		{
			T c = Topmost<T>(x => match(x) && NameMatches(x, strName));
			int nHash = strName.LastIndexOf('#');
			int nIndex;
			if (c == null && nHash > 0 && int.TryParse(strName.Substring(nHash + 1), out nIndex))
			{
				List<T> lt = new List<T>();
				foreach (Transform t in s_ltRoots.ToArray())
					Collect(t.m_gameObject, false, false, lt);
				lt = lt.FindAll(x => match(x) && NameMatches(x, strName.Substring(0, nHash)));
				c = nIndex >= 1 && nIndex <= lt.Count ? lt[nIndex - 1] : null;
			}
			return c;
		}

		// a Button: its onClick; else an object: a touch at its screen point, pressed one frame and released the next
		static void Click(string strName)
		{
			Button btn = Named<Button>(strName, b => b.interactable && b.enabled);
			Transform trans = btn == null ? Named<Transform>(strName, t => true) : null;
			if (btn == null && (trans == null || Camera.main == null))
			{
				Print("error: no active button or object " + strName);
				return;
			}
			try
			{
				if (btn != null)
					btn.onClick.Invoke();
				else
				{
					Input.s_vtMousePosition = Camera.main.WorldToScreenPoint(trans.position);
					s_bTouchPending = true;
					Frame();
					Frame();
				}
				Print("ok");
			}
			catch (Exception e)
			{
				PrintException(e);
				Print("error: " + e.GetType().Name + ": " + e.Message);
			}
		}

		static void TypeText(string strRest)
		{
			string[] arr = strRest.Split(new char[] { ' ' }, 2);
			InputField field = Topmost<InputField>(f => NameMatches(f, arr[0]));
			Slider slider = Topmost<Slider>(f => f.interactable && NameMatches(f, arr[0]));
			float fValue;
			if (field == null && slider != null && arr.Length > 1 && float.TryParse(arr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
				slider.value = fValue;
			else if (field == null)
			{
				Print("error: no active input " + arr[0]);
				return;
			}
			else
				field.text = arr.Length > 1 ? arr[1] : "";
			Print("ok");
		}

		// 스크롤 뷰를 끈다: 내용을 dx 만큼 옮기고 (드래그 중 한 프레임) 드래그를 끝낸다
		static void Drag(string strRest)
		{
			string[] arr = strRest.Split(new char[] { ' ' }, 2);
			ScrollRect scroll = Named<ScrollRect>(arr[0], r => true);
			float fDx;
			if (scroll == null || scroll.content == null || arr.Length < 2 || !float.TryParse(arr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fDx))
			{
				Print("error: drag ScrollName dx");
				return;
			}
			// The content moves by dx with no OnBeginDrag or OnInitializePotentialDrag sent first,
			// though Unity's EventSystem sends these before the first OnDrag, and a single OnDrag
			// call stands for the whole move.
			scroll.content.localPosition = scroll.content.localPosition + new Vector3(fDx, 0f, 0f);
			SendPointer<EventSystems.IDragHandler>(scroll.gameObject, h => h.OnDrag(new EventSystems.PointerEventData()));
			Frame();
			SendPointer<EventSystems.IEndDragHandler>(scroll.gameObject, h => h.OnEndDrag(new EventSystems.PointerEventData()));
			Print("ok");
		}

		// 누른 채로 둔다 (release 로 뗀다)
		static void Press(string strName)
		{
			MonoBehaviour target = Named<MonoBehaviour>(strName, mb => mb is EventSystems.IPointerDownHandler && mb.enabled);
			if (target == null)
			{
				Print("error: nothing to press " + strName);
				return;
			}
			s_objPressed = target.gameObject;
			SendPointer<EventSystems.IPointerDownHandler>(s_objPressed, h => h.OnPointerDown(new EventSystems.PointerEventData()));
			Print("ok");
		}

		// 그 오브젝트에서 이 이벤트를 받는 컴포넌트 모두에게 (EventSystem 처럼)
		static void SendPointer<T>(GameObject go, Action<T> send)
		{
			// Only components on this object itself get the event; Unity's EventSystem passes a
			// pointer down or a drag up to the nearest parent that handles it when this object has
			// no handler.
			foreach (Component c in go.m_ltComponents.ToArray())
			{
				if (c is T && !c.m_bDestroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
					Guard(() => send((T)(object)c));
			}
		}
	}
}
