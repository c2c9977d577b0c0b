/*
 * Wraps an action that takes an object and is tied to a Target, and it can be marked for deletion.
 */
namespace PrireRa.Helpers
{
    public interface IExecuteWithObject
    {
        object Target { get; }
        void ExecuteWithObject(object parameter);
        void MarkForDeletion();
    }
}
