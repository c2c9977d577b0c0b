// Stand-in for MVVM Light's GalaSoft.MvvmLight.ObservableObject and ViewModelBase (not served here):
// only the members DorreVia calls, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Messaging;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(GetPropertyName(propertyExpression));
        }

        protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body as MemberExpression
                ?? throw new ArgumentException("Not a property expression", nameof(propertyExpression));
            return body.Member.Name;
        }

        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;
            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            return Set(GetPropertyName(propertyExpression), ref field, newValue);
        }

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            return Set(propertyName, ref field, newValue);
        }
    }

    public abstract class ViewModelBase : ObservableObject
    {
        private IMessenger _messengerInstance;

        protected IMessenger MessengerInstance
        {
            get => _messengerInstance ?? Messenger.Default;
            set => _messengerInstance = value;
        }

        /// <summary>Raises PropertyChanged and, if asked, sends a PropertyChangedMessage with both values.</summary>
        public virtual void RaisePropertyChanged<T>(string propertyName, T oldValue, T newValue, bool broadcast)
        {
            RaisePropertyChanged(propertyName);
            if (broadcast)
                MessengerInstance.Send(new PropertyChangedMessage<T>(this, oldValue, newValue, propertyName));
        }

        protected bool Set<T>(string propertyName, ref T field, T newValue, bool broadcast)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;
            var oldValue = field;
            field = newValue;
            RaisePropertyChanged(propertyName, oldValue, newValue, broadcast);
            return true;
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue, bool broadcast)
        {
            return Set(GetPropertyName(propertyExpression), ref field, newValue, broadcast);
        }

        protected bool Set<T>(ref T field, T newValue, bool broadcast, [CallerMemberName] string propertyName = null)
        {
            return Set(propertyName, ref field, newValue, broadcast);
        }
    }
}
