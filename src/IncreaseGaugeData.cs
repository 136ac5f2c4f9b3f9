/// <summary>One segment of an IncreaseGauge run: the slider goes from _start to _end (0..1).</summary>
public class IncreaseGaugeData
{
	public float _start;
	public float _end;
}
