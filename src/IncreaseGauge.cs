using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills the slider on its object segment by segment (one segment a level gained): each segment
/// runs from its start to its end over _segmentTime, and at the end of a segment that fills the
/// gauge the effect is shown.
/// </summary>
public class IncreaseGauge : MonoBehaviour
{
	public float _segmentTime = 0.5f;

	private List<IncreaseGaugeData> _dataList = new List<IncreaseGaugeData>();
	private UISlider _slider = null;
	private GameObject _effectParent = null;
	private GameObject _effectPrefab = null;
	private int _index = 0;
	private float _time = 0f;
	private bool _isIncrease = false;

	public void Clear()
	{
		_dataList.Clear();
		_isIncrease = false;
	}

	public void AddData(IncreaseGaugeData data)
	{
		_dataList.Add(data);
	}

	public void StartIncrease(GameObject effectParent, GameObject effectPrefab)
	{
		_slider = gameObject.GetComponent<UISlider>();
		_effectParent = effectParent;
		_effectPrefab = effectPrefab;
		_index = 0;
		_time = 0f;
		_isIncrease = _dataList.Count > 0;

		if (_isIncrease)
			_slider.value = _dataList[0]._start;
	}

	private void Update()
	{
		if (_isIncrease == false)
			return;

		IncreaseGaugeData data = _dataList[_index];
		_time += Time.deltaTime;

		float rate = Mathf.Clamp01(_time / _segmentTime);
		_slider.value = Mathf.Lerp(data._start, data._end, rate);

		if (rate < 1f)
			return;

		if (data._end >= 1f && _effectParent != null && _effectPrefab != null)
			NGUITools.AddChild(_effectParent, _effectPrefab);

		_index++;
		_time = 0f;

		if (_index >= _dataList.Count)
			_isIncrease = false;
		else
			_slider.value = _dataList[_index]._start;
	}
}
