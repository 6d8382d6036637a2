using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A player of the current course: name, colour and strokes per hole (0 = not played).
/// </summary>
public class Player
{
	public Player(string name, Color color)
	{
		Name = name;
		Color = color;
		Strokes = new int[9];
	}

	public string Name { get; set; }

	public Color Color { get; set; }

	public int[] Strokes { get; private set; }

	public int GetCurrentStroke()
	{
		return Strokes[GameManager.hole];
	}

	public int GetTotalStrokes()
	{
		return Strokes.Sum();
	}

	public void ResetStrokes()
	{
		Array.Clear(Strokes, 0, Strokes.Length);
	}
}
