/// <summary>
/// Куда смотрит персонаж
/// </summary>
public enum Facing
{
	Left,
	Right
}
