/*
 * Declares undo, redo and running an undoable operation, each returning a boolean.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IUndoService
    {
	    bool Undo();

	    bool Redo();

	    bool ExecuteUndoableOperation(UndoableOperation operation);
    }
}
