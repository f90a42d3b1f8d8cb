/*
 * Code-behind for a user control whose calendar Cal feeds the text of datepick1. Any date change
 * closes the drop-down and returns focus to datepick1, and the text is written only when a date is
 * selected.
 */
using System.Windows;
using System.Windows.Controls;
using StudyDeletion.Model;

namespace StudyDeletion.View
{
    /// <summary>
    /// DatePicker.xaml の相互作用ロジック
    /// </summary>
    public partial class DatePicker : UserControl
    {
        public DatePicker()
        {
            InitializeComponent();
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Cal.SelectedDate != null)
            {
                // ToShortDateString follows the current culture's short date pattern, so the
                // text's form depends on the machine.
                datepick1.Text = Cal.SelectedDate.Value.Date.ToShortDateString();
                datepick1.IsDropDownOpen = false;
                datepick1.Focus();
            }
            else
            {
                datepick1.IsDropDownOpen = false;
                datepick1.Focus();
            }
        }
    }
}
