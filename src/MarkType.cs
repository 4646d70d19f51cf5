/// <summary>
/// Mark state of a world: none, locked or honors earned; None is the default.
/// </summary>
public enum MarkType {
	None,
	Locked,
	Honors
}
