using UnityEngine;

/// <summary>
/// A line sprite drawn from the _form point to the _target point (each under its own root); it is
/// shown only while both roots are shown.
/// </summary>
public class TargetLine : MonoBehaviour
{
	public Transform _formRoot = null;
	public Transform _form = null;
	public Transform _targetRoot = null;
	public Transform _target = null;

	private void LateUpdate()
	{
		if (_form == null || _target == null || transform.parent == null)
			return;

		UISprite line = gameObject.GetComponent<UISprite>();
		bool isShow = (_formRoot == null || _formRoot.gameObject.activeInHierarchy) && (_targetRoot == null || _targetRoot.gameObject.activeInHierarchy);
		line.enabled = isShow;
		if (isShow == false)
			return;

		Vector3 from = transform.parent.InverseTransformPoint(_form.position);
		Vector3 to = transform.parent.InverseTransformPoint(_target.position);
		Vector3 diff = to - from;

		transform.localPosition = new Vector3(from.x, from.y, transform.localPosition.z);
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
		line.width = Mathf.RoundToInt(new Vector2(diff.x, diff.y).magnitude);
	}
}
