/// <summary>
/// Marks a class that can be turned into a serializable form for sending.
/// </summary>
public interface IForm
{
}
