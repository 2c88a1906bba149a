using UnityEngine;

/// <summary>
/// Sprite text whose letters bob in a wave across the word, and which goes after its lifetime.
/// </summary>
public class WavyBitmapText : BitmapText
{
	private float waveSpeed;
	private float amplitude;
	private float lifetime;

	/// <summary>
	/// The wave's speed in radians a second, its height in units, and how long the text stays.
	/// </summary>
	public void Setup(float _waveSpeed, float _amplitude, float _lifetime)
	{
		waveSpeed = _waveSpeed;
		amplitude = _amplitude;
		lifetime = _lifetime;
	}

	void Update()
	{
		if (!IsAlive() || glyphs == null)
		{
			return;
		}
		if (Time.time - GetLastAliveTime() > lifetime)
		{
			Kill();
			return;
		}
		for (int i = 0; i < glyphs.Count; i++)
		{
			Vector3 p = glyphs[i].transform.localPosition;
			p.z = Mathf.Sin(Time.time * waveSpeed + i * 0.5f) * amplitude;
			glyphs[i].transform.localPosition = p;
		}
	}
}
