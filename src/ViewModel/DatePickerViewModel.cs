using System;
using StudyDeletion.Model;

namespace StudyDeletion.ViewModel
{
    /// <summary>
    /// DatePickerViewのビューモデルクラス
    /// </summary>
    public class DatePickerViewModel : StudyDeleteViewModelBase
    {
        StudyDeleteViewModel _viewModel;
        private bool _isEnabled;

        private string _inputDate = string.Empty;
        /// <summary>
        /// A null value means no date has been entered yet; CheckDates waits until both pickers are
        /// non-null.
        /// </summary>
        private DateTime? _dateString = null;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vm">スタディ削除のビューモデルを定義</param>
        public DatePickerViewModel(StudyDeleteViewModel vm)
        {
            _viewModel = vm;
        }

        /// <summary>
        /// datepickerのプロパティの初期化
        /// </summary>
        public DateTime? DateString
        {
            get
            {
                return _dateString;
            }
            set
            {
                _dateString = value;
            }
        }

        /// <summary>
        /// テキスト入力時のdatepickerのプロパティの処理
        /// </summary>
        public string DateInput
        {
            get { return _inputDate; }
            set
            {
                _inputDate = value;
                // Text that is not a date, an empty box included, leaves no date entered.
                DateTime date;
                _dateString = DateTime.TryParse(_inputDate, out date) ? date : (DateTime?)null;
                // CheckDates runs after the new date is stored, so the filter sees it.
                _viewModel.CheckDates();
                // The text is then rewritten as yyyy/MM/dd, so the view shows the date in that
                // form whatever was typed, and an empty box when no date was read.
                _inputDate = String.Format("{0:yyyy/MM/dd}", _dateString);
                OnPropertyChanged("DateInput");
            }
        }

        /// <summary>
        /// datapickerが有効かどうかを判断できるプロパティの定義
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

    }
}
