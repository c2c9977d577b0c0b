/*
 * Draws one numbered tile of a step sequence, and each change callback writes its property
 * straight into named elements. Number and Text fill the labels, IsFocusedHere marks the selected
 * tile, and IsShowedRightLine toggles the connector line. Index compares the current step position
 * with this tile's Number to show either a check mark or the number, and to hide or show the gray
 * overlay. Because the Index callback parses Number, Number has to be set first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// StepTileView.xaml 的交互逻辑
    /// </summary>
    public partial class StepTileView : UserControl
    {  
        //number
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register("Number"
    , typeof(string)
    , typeof(StepTileView),
    new PropertyMetadata(string.Empty, (s, e) =>
    {
        if (s is StepTileView sender)
        {
            // Writes the label directly; changing Number later does not rerun the Index logic, so
            // it shows the number even where Index had put a check mark.
            sender.LBNumber.Text = e.NewValue?.ToString();
        }
    }));

        public string Number
        {
            get => (string)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }
        //Text
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text"
    , typeof(string)
    , typeof(StepTileView),
    new PropertyMetadata(string.Empty, (s, e) =>
    {
        if (s is StepTileView sender)
        {
            sender.LBText.Text = e.NewValue?.ToString();
        }
    }));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        //IndexProperty
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index"
  , typeof(string)
  , typeof(StepTileView),
  new PropertyMetadata(string.Empty, (s, e) =>
  {
      if (s is StepTileView sender)
      {
          // Both values must parse as integers; Number keeps its empty default until set and
          // int.Parse rejects empty text, so Number must be assigned before Index.
          var currentIdx = int.Parse(e.NewValue.ToString());
          var currentNumber = int.Parse(sender.Number);
          if (sender is StepTileView tileView)
          {
              // Index is compared plus one; with Number "3", Index "3" gives 4 > 3 and shows a
              // white check mark, while Index "2" or "1" gives 3 or 2, so the number shows in the
              // BlueMainBk brush.
              if (currentIdx + 1 > currentNumber)
              {
                  tileView.LBNumber.Text = "✓";
                  tileView.LBNumber.Foreground = Brushes.White;
              }
              else
              {
                  tileView.LBNumber.Text = tileView.Number;
                  // TryFindResource returns null for a missing key and the as cast gives null for
                  // a non-Brush value, so the foreground ends up null in either case.
                  tileView.LBNumber.Foreground = Application.Current.TryFindResource("BlueMainBk") as Brush;
              }
              // With Number "3", Index "2" or higher hides the gray image and forces white text,
              // so the current step keeps its number but in white; Index "1" gives 2 < 3, leaving
              // the image visible and the blue number.
              if (currentIdx + 1 >= currentNumber)
              {
                  tileView.LBNumber.Foreground = Brushes.White;
                  tileView.GrayImage.Visibility = Visibility.Hidden;
              }
              else
              {
                  tileView.GrayImage.Visibility = Visibility.Visible;
              }
          }
      }
  }));

        public string Index
        {
            get => (string)GetValue(IndexProperty);
            set => SetValue(IndexProperty, value);
        }

        //IsFocusedHereProperty
        public static readonly DependencyProperty IsFocusedHereProperty = DependencyProperty.Register("IsFocusedHere"
, typeof(bool)
, typeof(StepTileView),
new PropertyMetadata(false, (s, e) =>
{
    if (s is StepTileView sender)
    {
        var tileView = sender as StepTileView;
        var isFocusedHere = (bool)e.NewValue;
        // The labels are enabled only on the focused tile; Hidden rather than Collapsed keeps the
        // marker's space in the layout, so the tile does not shift.
        tileView.LBText.IsEnabled = isFocusedHere;
        tileView.LBNumber.IsEnabled = isFocusedHere;
        tileView.ImgSelected.Visibility = isFocusedHere ? Visibility.Visible : Visibility.Hidden;
    }
}));

        public bool IsFocusedHere
        {
            get => (bool)GetValue(IsFocusedHereProperty);
            set => SetValue(IsFocusedHereProperty, value);
        }
        //IsShowedLeftLineProperty
        public static readonly DependencyProperty IsShowedLeftLineProperty = DependencyProperty.Register("IsShowedLeftLine"
, typeof(bool)
, typeof(StepTileView),
new PropertyMetadata(false, (s, e) =>
{
}));

        public bool IsShowedLeftLine
        {
            get => (bool)GetValue(IsShowedLeftLineProperty);
            set => SetValue(IsShowedLeftLineProperty, value);
        }
        //IsShowedRightLineProperty
        public static readonly DependencyProperty IsShowedRightLineProperty = DependencyProperty.Register("IsShowedRightLine"
, typeof(bool)
, typeof(StepTileView),
new PropertyMetadata(false, (s, e) =>
{
    if (s is StepTileView sender)
    {
        // Hidden keeps the line's space reserved, so toggling it does not move the tile's content.
        sender.RightLine.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
    }
}));

        public bool IsShowedRightLine
        {
            get => (bool)GetValue(IsShowedRightLineProperty);
            set => SetValue(IsShowedRightLineProperty, value);
        }
        public StepTileView()
        {
            InitializeComponent();
         
        }
    }
}
