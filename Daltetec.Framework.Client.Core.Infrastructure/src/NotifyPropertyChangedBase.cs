/*
 * Lets screen-logic classes announce property changes, either from a lambda that names the
 * property or from prepared event args, with handlers seeing a sender chosen at construction or
 * else the instance itself.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.Practices.ServiceLocation;



namespace Daltetec.Framework.Client.Core.Infrastructure
{
 public abstract class NotifyPropertyChangedBase
	: INotifyPropertyChanged
 {
	public event PropertyChangedEventHandler PropertyChanged;
	
 	protected NotifyPropertyChangedBase(object propertyChangedSender)
 	{
 		// A service locator is refused as the reported sender; any other object, or null, is
 		// stored.
 		if (propertyChangedSender is IServiceLocator)
 		{
 			throw new System.ArgumentException("Das macht keinen Sinn");
 		}
 		else
 		{
 			this._PropertyChangedSender = propertyChangedSender;
 		}
 	}

 	protected NotifyPropertyChangedBase()
		: this(null)
	{
	}

 	private readonly object _PropertyChangedSender;

	protected internal void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> propertyExpression)
	{
		string propertyName = propertyExpression.ExtractPropertyName();
		this.RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
	}

 	protected internal void RaisePropertyChanged(PropertyChangedEventArgs propertyChangedEventArgs)
 	{
 		// When no sender was stored, the instance reports itself as the sender.
 		this.PropertyChanged.SafeInvoke(this._PropertyChangedSender !=  null ? this._PropertyChangedSender : this, propertyChangedEventArgs);
 	}
 }
}
