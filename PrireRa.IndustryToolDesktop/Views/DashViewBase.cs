/*
 * Shared base for the gauge views. It stores the angle and value ranges, the pointer angle and
 * fill, and the marker collection that subclasses fill. Setting Value runs UpdateValue through the
 * dependency property callback, and every render pass calls RefreshItems, so a subclass supplies
 * both. Pointer angle and fill reach the UI through INotifyPropertyChanged, while Value and the
 * pointer brushes are dependency properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    public abstract class DashViewBase<T> : UserControl, INotifyPropertyChanged where T : DashMarkerModelBase
    {
        protected double _startAngle;
        protected double _endAngle = 270;
        protected double _maxValue = 27;
        protected double _minValue;
        protected double _eachAngle = 10;
        /// <summary>
        /// Opacity given to the middle marker; DashView2 gives markers farther out more, up to 1.0.
        /// </summary>
        protected const double StartOpacity = 0.6;
        /// <summary>
        /// Initial step only. DashView2.RefreshItems replaces it with 0.4 divided by its middle
        /// index whenever it rebuilds the markers.
        /// </summary>
        protected double _deltaOpacity = (1.0 - StartOpacity) / 27;
        protected double _angleOfPointer;
        protected Brush _fillOfPointer;

        /// <summary>
        /// One collection per view that is never replaced; rebuilds clear and refill it, so
        /// bindings to DashMarkers stay attached.
        /// </summary>
        private readonly ObservableCollection<T> _dashMarkers = new ObservableCollection<T>();

        /// <summary>
        /// The callback fires only when Value changes, so the default 0.0 never calls UpdateValue
        /// by itself.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(double),
                typeof(DashViewBase<T>),
                new PropertyMetadata(0.0, (s, e) =>
                {
                    if (s is DashViewBase<T> dashView2)
                    {
                        dashView2.UpdateValue((double)e.NewValue);
                    }
                })
                );


        public ObservableCollection<T> DashMarkers => _dashMarkers;

        public double StartAngle
        {
            get => _startAngle;
            set
            {
                _startAngle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StartAngle)));
            }
        }

        /// <summary>
        /// Raises no change notification and triggers no refresh, so the new end angle is used the
        /// next time RefreshItems runs, for example on render.
        /// </summary>
        public double EndAngle
        {
            get => _endAngle;
            set
            {
                if (_endAngle != value)
                {
                    _endAngle = value;
                }
            }
        }

        public double EachAngle
        {
            get => _eachAngle;
            set
            {
                _eachAngle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EachAngle)));
            }
        }

        /// <summary>
        /// Like EndAngle, MaxValue and MinValue raise no notification and take effect at the next
        /// RefreshItems or UpdateValue.
        /// </summary>
        public double MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                }
            }
        }

        public double MinValue
        {
            get => _minValue;
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                }
            }
        }

        /// <summary>
        /// Written by RefreshItems and UpdateValue; the equality check skips notification when the
        /// angle has not changed.
        /// </summary>
        public double AngleOfPointer
        {
            get => _angleOfPointer;
            set
            {
                if (_angleOfPointer != value)
                {
                    _angleOfPointer = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AngleOfPointer)));
                }
            }
        }

        public Brush FillOfPointer
        {
            get => _fillOfPointer;
            set
            {
                if (_fillOfPointer != value)
                {
                    _fillOfPointer = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FillOfPointer)));
                }
            }
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty PointerNormalFillProperty =
                    DependencyProperty.Register(
                        nameof(PointerNormalFill),
                        typeof(Brush),
                        typeof(DashViewBase<T>),
                        new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty PointerWarningFillProperty =
                            DependencyProperty.Register(
                                nameof(PointerWarningFill),
                                typeof(Brush),
                                typeof(DashViewBase<T>),
                                new PropertyMetadata(Brushes.Red));

        public Brush PointerNormalFill
        {
            get => (Brush)GetValue(PointerNormalFillProperty);
            set => SetValue(PointerNormalFillProperty, value);
        }

        public Brush PointerWarningFill
        {
            get => (Brush)GetValue(PointerWarningFillProperty);
            set => SetValue(PointerWarningFillProperty, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets subclasses raise PropertyChanged for any property name.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Re-derives the markers from the current angle and value ranges on every render. Because
        /// RefreshItems also centres the pointer, each render leaves it centred until Value next
        /// changes.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            RefreshItems();
        }

        protected abstract void RefreshItems();
        protected abstract void UpdateValue(double value);
    }
}
