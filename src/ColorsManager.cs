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
		Color current = Camera.main.backgroundColor;
		Color[] others = System.Array.FindAll(colors, c => c != current);
		if (others.Length > 0)
		{
			Camera.main.backgroundColor = others[Random.Range(0, others.Length)];
		}
	}
}
