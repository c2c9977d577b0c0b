/*
 * Code-behind for a map-caching button control; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// MapCachingButtonView4_Ex.xaml 的交互逻辑
	/// </summary>
	public partial class MapCachingButtonView4Ex : UserControl
	{
		public MapCachingButtonView4Ex()
		{
			InitializeComponent();
		}
	}
}
