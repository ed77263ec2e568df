/// <summary>
/// An action the field action menu offers for the tapped field, shown as a button.
/// </summary>
public interface IFieldAction
{
    string ButtonText { get; }
    bool CanExecute();
    void Execute();
}
