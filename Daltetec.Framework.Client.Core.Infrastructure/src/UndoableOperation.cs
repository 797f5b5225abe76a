/*
 * An operation the undo service can do, undo and redo.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class UndoableOperation
    {
        public UndoableOperation(Func<bool> execute, Func<bool> undo)
        {
            Execute = execute;
            Undo = undo;
        }

        public Func<bool> Execute { get; private set; }

        public Func<bool> Undo { get; private set; }
    }
}
