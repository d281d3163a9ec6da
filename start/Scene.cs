// The start: builds what the game's Unity scene held (scenes and prefabs are not written),
// then hands it to the player loop of the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public static partial class Scene
{
	// prefabs whose names the code looks up as "<name>(Clone)"
	private static readonly Dictionary<Type, string> s_dicPrefabNames = new Dictionary<Type, string>
	{
		{ typeof(UIAttendancePopup), "UIPopupAttendance" },
		{ typeof(UIGiftPopup), "UIPopupGift" },
	};

	public static GameObject Build()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("Canvas").AddComponent<Canvas>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("AdManager").AddComponent<AdManager>();
		new GameObject("2CatsManager").AddComponent<Common2catManager>();

		SuperView superView = EngineHost.CreatePrefab("SuperView").AddComponent<SuperView>();
		foreach (FieldInfo field in typeof(SuperView).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType))
				field.SetValue(superView, MakePrefab(field.FieldType));
		}

		WireMain(superView);
		WireVzGame(superView);
		WireLobby(superView);
		WireGame(superView);
		WireShop(superView);

		GameObject objApp = new GameObject("AppManager");
		objApp.SetActive(false);
		objApp.AddComponent<AppManager>().m_objSuperView = superView;
		objApp.SetActive(true);

		EngineHost.ScreenHeader = Header;
		EngineHost.ScreenObjects = Shown;
		return objApp;
	}

	// what the scene held beyond what the fields name, by area (start/Scene.<area>.cs)
	static partial void WireMain(SuperView a_superView);
	static partial void WireVzGame(SuperView a_superView);
	static partial void WireLobby(SuperView a_superView);
	static partial void WireGame(SuperView a_superView);
	static partial void WireShop(SuperView a_superView);

	private static Component MakePrefab(Type a_type)
	{
		string strName;
		if (!s_dicPrefabNames.TryGetValue(a_type, out strName))
			strName = a_type.Name;
		Component component = EngineHost.CreatePrefab(strName).AddComponent(a_type);
		AddParts(component);
		return component;
	}

	// the game's own components that a prefab's fields point at, each on a child named as the field
	private static void AddParts(Component a_component)
	{
		for (Type type = a_component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				bool bSerialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), false);
				if (!bSerialized || field.FieldType.Assembly != typeof(AppManager).Assembly || !typeof(MonoBehaviour).IsAssignableFrom(field.FieldType)
					|| typeof(HView).IsAssignableFrom(field.FieldType) || (UnityEngine.Object)field.GetValue(a_component) != null)
					continue;
				bool bPage = field.FieldType == typeof(HScrollListItem) && type == typeof(HPageView);
				GameObject objPart = bPage ? EngineHost.CreatePrefab("MainPageViewItem") : new GameObject(field.Name);
				if (!bPage)
					objPart.transform.SetParent(a_component.transform);
				Component part = objPart.AddComponent(bPage ? typeof(MainPageViewItem) : field.FieldType);
				field.SetValue(a_component, part);
				AddParts(part);
				if (part is MainPageViewItem)
					AddSceneCells((MainPageViewItem)part);
			}
		}
	}

	// the main view's page: 21 scene cells, each a button that calls its OnBtnItem, with the owned and locked sprites
	// and the check mark ("V") of the current scene
	private static void AddSceneCells(MainPageViewItem a_page)
	{
		a_page.SubItems = new MainPageViewSubItem[21];
		for (int i = 0; i < a_page.SubItems.Length; ++i)
		{
			GameObject objCell = Child(a_page.transform, "Scene" + (i + 1));
			a_page.SubItems[i] = objCell.AddComponent<MainPageViewSubItem>();
			AddParts(a_page.SubItems[i]);
			a_page.SubItems[i].SprBtn.SpriteImages = new Sprite[2];
			a_page.SubItems[i].SprCheck = new GameObject("SprCheck");
			a_page.SubItems[i].SprCheck.transform.SetParent(objCell.transform);
			a_page.SubItems[i].SprCheck.AddComponent<Text>().text = "V";
			WiredButton(a_page.transform, objCell.name, a_page.SubItems[i].OnBtnItem);
		}
	}

	// a child of a prefab, made where the scene had it (an existing one by that name is kept)
	private static GameObject Child(Transform a_parent, string a_strName)
	{
		for (int i = 0; i < a_parent.childCount; i++)
		{
			if (a_parent.GetChild(i).name == a_strName)
				return a_parent.GetChild(i).gameObject;
		}
		GameObject objChild = new GameObject(a_strName);
		objChild.transform.SetParent(a_parent);
		return objChild;
	}

	// a button wired to its handler, as the scene's inspector wired it
	private static Button WiredButton(Transform a_parent, string a_strName, UnityAction a_handler)
	{
		Button button = Child(a_parent, a_strName).AddComponent<Button>();
		button.onClick.AddPersistentListener(a_handler);
		return button;
	}

	// an avatar (PreviewActor, which finds its sprite layers by name): the face blinks through a frame animation
	private static GameObject MakeActor(Transform a_parent, string a_strName)
	{
		GameObject objActor = Child(a_parent, a_strName);
		Child(objActor.transform, "Face").AddComponent<HFrameAnimation>();
		objActor.AddComponent<PreviewActor>();
		return objActor;
	}

	private static List<T> Stack<T>(string a_strField)
	{
		if (SuperView.current == null)
			return new List<T>();
		return (List<T>)typeof(HSuperView).GetField(a_strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SuperView.current);
	}

	private static string Header()
	{
		return "views: " + string.Join(", ", Stack<HView>("m_ltViews").ConvertAll(v => v.GetType().Name))
			+ "\npopups: " + string.Join(", ", Stack<HPopup>("m_ltPopups").ConvertAll(v => v.GetType().Name));
	}

	private static List<GameObject> Shown()
	{
		List<GameObject> ltShown = Stack<HPopup>("m_ltPopups").ConvertAll(v => v.gameObject);
		ltShown.AddRange(Stack<HView>("m_ltViews").FindAll(v => v.IsVisible()).ConvertAll(v => v.gameObject));
		return ltShown;
	}
}
