/*
 * Base for bindable objects: property setters call Set, which skips values equal under
 * EqualityComparer<T>.Default, stores the new value and raises PropertyChanged. The subscriber
 * list is copied on the calling thread, then invoked through PostToUIThread on the shared UI
 * context, so handlers may run after Set has returned. The string-named Set also raises
 * PropertyChanging on the caller's thread before the field changes; the expression-based Set does
 * not. Property names come from CallerMemberName, an explicit string, or a lambda read by
 * GetPropertyName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PrireRa
{
	public class EHObservableObject: UIOperationDispatcher, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Reuses the PropertyChanged delegate type and is invoked directly rather than posted to
		/// the UI context.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanging;
        
        protected PropertyChangedEventHandler PropertyChangedHandler
        {
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return PropertyChanged; }
        }

		/// <summary>
		/// Calls are dropped unless the calling code compiles with DEBUG; null or empty names pass,
		/// and any other name missing on the runtime type throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Conditional("DEBUG")]
		[DebuggerStepThrough]
		public void VerifyPropertyName(string propertyName)
		{
			var type = GetType();
			if (!string.IsNullOrEmpty(propertyName) && type.GetRuntimeProperty(propertyName) == null)
				throw new ArgumentException("Property not found", propertyName);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
		    // Copying the delegate before the null check stops a concurrent unsubscribe from
		    // nulling it, and it fixes which subscribers get this notification.
		    var handler = PropertyChanged;        
			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(propertyName);
                PostToUIThread(() => handler(this, e));
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
		    var handler = PropertyChanged;        
			if (handler != null)
			{
				var propertyName = GetPropertyName(propertyExpression);
				var e = new PropertyChangedEventArgs(propertyName);
                PostToUIThread(() => handler(this, e));
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			if (propertyExpression == null)
			{
				throw new ArgumentNullException("propertyExpression");
			}

			// () => Name passes; a lambda reading a field fails the PropertyInfo check below, and
			// a method call fails here.
			var memberExpression = propertyExpression.Body as MemberExpression;
			if (memberExpression == null)
			{
				throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
			}

			var property = memberExpression.Member as System.Reflection.PropertyInfo;
			if (property == null)
			{
				throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
			}

			return property.Name;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
		{
			// Equal values return false and raise nothing, so callers can use the result to learn
			// whether the value changed.
			if (EqualityComparer<T>.Default.Equals(field, newValue))
				return false;

			field = newValue;
			RaisePropertyChanged(propertyExpression);
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected bool Set<T>(string propertyName, ref T field, T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(field, newValue))
				return false;

			PropertyChanging?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			field = newValue;
			RaisePropertyChanged(propertyName);
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected bool Set<T>(ref T field, T newValue, [CallerMemberName]string propertyName = null)
		{
			return Set<T>(propertyName, ref field, newValue);
		}
	}
}
