// Stand-in for the NGUI widget kit: UICamera, the camera that sends touches to widgets; it keeps the last hit.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> _list = new List<UICamera>();

	// What the last touch hit; nothing until a touch sets it.
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;

	// The camera of the first UI camera, or the main camera when there is none.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uc in _list)
			{
				if (uc != null && uc.cachedCamera != null)
					return uc.cachedCamera;
			}
			return Camera.main;
		}
	}

	Camera _camera;

	public Camera cachedCamera
	{
		get
		{
			if (_camera == null)
				_camera = GetComponent<Camera>();
			return _camera;
		}
	}

	void Awake()
	{
		if (!_list.Contains(this))
			_list.Add(this);
	}

	void OnDestroy()
	{
		_list.Remove(this);
	}
}
