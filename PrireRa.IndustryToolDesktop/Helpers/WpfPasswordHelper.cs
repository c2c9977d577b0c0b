/*
 * Lets a PasswordBox's password be bound through an attached Password property, since
 * PasswordBox.Password itself cannot be a binding target. Setting Attach to true subscribes to the
 * box's PasswordChanged event. User edits are then copied into the attached property, and values
 * set on the property are written back into the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Helpers
{
	public static class PasswordHelper
	{
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper), new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

		public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, Attach));

		private static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

		public static void SetAttach(DependencyObject dp, bool value)
		{
			dp.SetValue(AttachProperty, value);
		}

		public static bool GetAttach(DependencyObject dp)
		{
			return (bool)dp.GetValue(AttachProperty);
		}

		public static string GetPassword(DependencyObject dp)
		{
			return (string)dp.GetValue(PasswordProperty);
		}

		public static void SetPassword(DependencyObject dp, string value)
		{
			dp.SetValue(PasswordProperty, value);
		}

		private static bool GetIsUpdating(DependencyObject dp)
		{
			return (bool)dp.GetValue(IsUpdatingProperty);
		}

		private static void SetIsUpdating(DependencyObject dp, bool value)
		{
			dp.SetValue(IsUpdatingProperty, value);
		}

		/// <summary>
		/// The handler is removed while the box is written to, so the write does not echo back
		/// through PasswordChanged. It is then re-added, which happens whether or not Attach was
		/// set.
		/// </summary>
		private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is PasswordBox passwordBox)
			{
				passwordBox.PasswordChanged -= PasswordChanged;
				// While IsUpdating is set, the change came from the box itself, so the value is
				// not written back into it.
				if (!GetIsUpdating(passwordBox))
				{
					passwordBox.Password = (string)e.NewValue;
				}
				passwordBox.PasswordChanged += PasswordChanged;
			}
		}

		private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is PasswordBox passwordBox))
			{
				return;
			}
			if ((bool)e.OldValue)
			{
				passwordBox.PasswordChanged -= PasswordChanged;
			}
			if ((bool)e.NewValue)
			{
				passwordBox.PasswordChanged += PasswordChanged;
			}
		}

		/// <summary>
		/// IsUpdating brackets the copy so that OnPasswordPropertyChanged, which fires during
		/// SetPassword, leaves the box's text alone.
		/// </summary>
		private static void PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (sender is PasswordBox passwordBox)
			{
				SetIsUpdating(passwordBox, value: true);
				SetPassword(passwordBox, passwordBox.Password);
				SetIsUpdating(passwordBox, value: false);
			}
		}
	}
}
