using UnityEngine;

public class ColorsManager : Singleton<ColorsManager>
{
	[SerializeField] private Color[] colors;

	public Color GetRandomColor()
	{
		return colors[Random.Range(0, colors.Length)];
	}

	/// <summary>
	/// Gives the main camera's background one of the colours other than the one it has.
	/// </summary>
	public void ChangeCameraColor()
	{
		var cam = Camera.main;
		int current = System.Array.IndexOf(colors, cam.backgroundColor);
		if (current < 0)
		{
			cam.backgroundColor = GetRandomColor();
			return;
		}
		if (colors.Length < 2)
		{
			return;
		}
		// Draws among the other colours: the draw skips over the current one.
		int next = Random.Range(0, colors.Length - 1);
		cam.backgroundColor = colors[next >= current ? next + 1 : next];
	}
}
