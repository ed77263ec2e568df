/// <summary>
/// An event without arguments
/// </summary>
public delegate void EmptyEvent();
