// Stand-in for the Unity engine: Camera, Canvas, renderers, Animator, ParticleSystem, Material, Font.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float m_fOrthographicSize = 5f;

		public float orthographicSize
		{
			get { return m_fOrthographicSize; }
			set { m_fOrthographicSize = value; }
		}

		// 첫 번째 활성 카메라
		public static Camera main
		{
			// Any Camera in an active object counts, the first found from the roots; Unity's
			// Camera.main takes only an enabled camera tagged MainCamera.
			get { return EngineHost.FindFirst<Camera>(); }
		}

		// 직교 카메라: 화면 높이 = 2 * orthographicSize
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 vCam = transform.position;
			// This assumes an orthographic camera with no rotation; Unity applies the camera's
			// full projection and rotation.
			float fPixels = Screen.height / (2f * m_fOrthographicSize);
			return new Vector3((position.x - vCam.x) * fPixels + Screen.width / 2f, (position.y - vCam.y) * fPixels + Screen.height / 2f, position.z - vCam.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
		float m_fPlaneDistance = 100f;
		int m_nSortingOrder;
		Camera m_worldCamera;

		public float planeDistance
		{
			get { return m_fPlaneDistance; }
			set { m_fPlaneDistance = value; }
		}

		public int sortingOrder
		{
			get { return m_nSortingOrder; }
			set { m_nSortingOrder = value; }
		}

		public Camera worldCamera
		{
			get { return m_worldCamera; }
			set { m_worldCamera = value; }
		}
	}

	public class Renderer : Component
	{
		string m_strSortingLayerName = "Default";
		int m_nSortingOrder;

		public string sortingLayerName
		{
			get { return m_strSortingLayerName; }
			set { m_strSortingLayerName = value; }
		}

		public int sortingOrder
		{
			get { return m_nSortingOrder; }
			set { m_nSortingOrder = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite m_sprite;
		Color m_color = Color.white;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}
	}

	public sealed class Animator : Behaviour
	{
		string m_strState;

		public void Play(string stateName)
		{
			m_strState = stateName;
		}
	}

	public sealed class ParticleSystem : Component
	{
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public class Material : Object
	{
		internal System.Collections.Generic.Dictionary<string, Color> m_dicColors = new System.Collections.Generic.Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			m_dicColors[name] = value;
		}
	}

	public class Font : Object
	{
	}
}
