/// <summary>
/// An object that hands out copies of itself.
/// </summary>
public interface IPrototype<T>
{
    T Prototype();
}
