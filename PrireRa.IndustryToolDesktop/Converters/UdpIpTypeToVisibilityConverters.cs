/*
 * Shows a UDP address input layout when the bound UdpIpType's name is among the '|'-separated
 * names in the parameter, and hides it otherwise.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 无人机客户端配置页面中UDP类型IP地址输入框布局转换显示器
    /// </summary>
    class UdpIpTypeVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is UdpIpType && parameter is string)
            {
                UdpIpType type = (UdpIpType)value;
                var pars = parameter.ToString().Split(new char[] { '|' });
                var commStr = type.ToString();
                // Hidden, unlike Collapsed, keeps the layout space of unmatched inputs; wrong
                // input types are hidden too.
                return pars.Any(x => x == commStr) ? Visibility.Visible : Visibility.Hidden;
            }

            return Visibility.Hidden;
        }
    }
}
