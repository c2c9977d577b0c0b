/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class UpgradeDescriptionView : UserControl
{
	public UpgradeDescriptionView()	{
		InitializeComponent();
	}
}
