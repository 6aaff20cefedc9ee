/*
 * Keeps an integer between Minimum and Maximum and shows it in txt_Num. Up, Down, Enter and losing
 * focus all go through Change, which clamps the value and rewrites the text. It stores the value
 * and raises the event only when the clamped value differs from Value. A value set from outside
 * reaches the text through the property's change callback and raises no event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLor
{
    /// <summary>
    /// An integer up/down box. Value is bindable; NumberUpDownEvent is raised when the user
    /// changes it (buttons or typing), not when a binding sets it.
    /// </summary>
    public partial class NumberBox : UserControl
    {
        public delegate void UpDownEvent(int num);
        public event UpDownEvent NumberUpDownEvent;

        /// <summary>
        /// The default is 1, and the property binds two-way by default. The callback writes each
        /// new value into the text box without clamping it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumberBox),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumberBox)d).txt_Num.Text = e.NewValue.ToString()));

        public NumberBox()
        {
            InitializeComponent();
            txt_Num.Text = Value.ToString();
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum { get; set; } = 1;
        public int Maximum { get; set; } = 255;

        private void Change(int value)
        {
            // For example, with Maximum 255, Up at 255 gives 256, which is clamped back to 255.
            // That equals Value, so no event is raised.
            value = Math.Max(Minimum, Math.Min(Maximum, value));
            txt_Num.Text = value.ToString();
            if (value != Value)
            {
                Value = value;
                NumberUpDownEvent?.Invoke(value);
            }
        }

        private void Up_Click(object sender, RoutedEventArgs e)
        {
            Change(Value + 1);
        }

        private void Down_Click(object sender, RoutedEventArgs e)
        {
            Change(Value - 1);
        }

        private void txt_Num_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int digit;
            // Typed input that does not parse as an int is rejected, so letters and lone signs
            // never reach the box.
            e.Handled = !int.TryParse(e.Text, out digit);
        }

        private void txt_Num_LostFocus(object sender, RoutedEventArgs e)
        {
            int value;
            // Empty or unparseable text falls back to the current Value, and Change then restores
            // the text.
            Change(int.TryParse(txt_Num.Text, out value) ? value : Value);
        }

        private void txt_Num_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter commits the typed value the same way as losing focus, without moving
                // focus.
                txt_Num_LostFocus(sender, e);
            }
        }
    }
}
