using System;

//整数座標
[Serializable]
public class Position {
	/// <summary>
	/// Serializable, so Unity saves x and y with a script field of this type.
	/// </summary>
	public int x;
	public int y;
}
