/*
 * Declares a way to register an action on an anchor object, tied to a property named by an
 * expression.
 */
using System;
using System.Linq.Expressions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISupportDependencies
    {
		void AddDependency<T, U>(Expression<Func<T>> property, U anchor, Action<U> action);
	}
}
