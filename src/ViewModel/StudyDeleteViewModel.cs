/*
 * Drives the study deletion window: it exposes localized captions, enable flags, start and end
 * date pickers, a multi-select study list and a clamped progress value, and passes user actions on
 * to a StudyDeleteModel. The constructor fills caption fields from the LocalizeDictionary. It
 * creates two DatePickerViewModels that call back into CheckDates when their text is set, and
 * subscribes to the model's PropertyChanged so the list and progress values are copied here.
 * Selection changes arrive through StudyListChanged, update the model's SelectedStudy list and
 * decide whether Execute is enabled. Executing disables every control and hands off to the model,
 * and EnableControls turns the controls back on.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using StudyDeletion.Model;
using StudyDeletion.Command;
using System.Windows.Threading;
using System.Windows;

namespace StudyDeletion.ViewModel
{
    /// <summary>
    /// スタディ削除のオペレーションを操作するView Model
    /// </summary>
    public class StudyDeleteViewModel : StudyDeleteViewModelBase
    {
        /// <summary>
        /// The model holds the duration flag and the selected studies, and reports the list and
        /// progress values; several properties below read and write it directly instead of keeping
        /// their own field.
        /// </summary>
        private StudyDeleteModel _studyDeleteModel;
        private RelayCommand _executeCommand;
        private RelayCommand _closeCommand;
        /// <summary>
        /// Starts as an empty collection owned here; once the model reports StudyListCollection,
        /// the model's collection object replaces it, so both refer to the same instance.
        /// </summary>
        private ObservableCollection<Study> _studylist = new ObservableCollection<Study>();
        private DatePickerViewModel _startDate;
        private DatePickerViewModel _endDate;
        private string _specifyDuration = "";
        /// <summary>
        /// Enable flags for the controls; EnableControls and DisableControls set them as a group,
        /// and DoMultipleChange also drives the Execute flag.
        /// </summary>
        private bool _isSpecifyDurationCheckBoxEnabled;
        private string _studyList = "";
        private bool _isStudyListEnabled;
        private bool _isExecuteButtonEnabled;
        private bool _isCloseButtonEnabled;
        private string _execute = "";
        private string _close = "";

        /// <summary>
        /// Font and MaxNumber fields without an initializer stay null when their key is missing
        /// from the localization list; the header fields start as empty strings instead.
        /// </summary>
        private string _specifyDurationFontName;
        private string _specifyDurationFontSize;
        private string _specifyDurationMaxNumber;
        private string _studyListFontName;
        private string _studyListFontSize;
        private string _studyListMaxNumber;
        private string _patientIDHeader = "";
        private string _patientIDHeaderFontName = "";
        private string _patientIDHeaderFontSize = "";
        private string _patientNameHeader = "";
        private string _patientNameHeaderFontName = "";
        private string _patientNameHeaderFontSize = "";
        private string _studyDateHeader = "";
        private string _studyDateHeaderFontName = "";
        private string _studyDateHeaderFontSize = "";
        private string _studyTimeHeader = "";
        private string _studyTimeHeaderFontName = "";
        private string _studyTimeHeaderFontSize = "";
        private string _accessionNoHeader = "";
        private string _accessionNoHeaderFontName = "";
        private string _accessionNoHeaderFontSize = "";
        private string _imageCountHeader = "";
        private string _imageCountHeaderFontName = "";
        private string _imageCountHeaderFontSize = "";
        private string _executeFontName;
        private string _executeFontSize;
        private string _executeMaxNumber;
        private string _closeFontName;
        private string _closeFontSize;
        private string _closeMaxNumber;

        /// <summary>
        /// Message texts with their font and MaxNumber values; all start as empty strings and keep
        /// them when their key is absent.
        /// </summary>
        private string _selectStudyMessage = "";
        private string _selectStudyMessageFontName = "";
        private string _selectStudyMessageFontSize = "";
        private string _selectStudyMessageMaxNumber = "";
        private string _messageBoxTitle = "";
        private string _messageBoxTitleFontName = "";
        private string _messageBoxTitleFontSize = "";
        private string _messageBoxTitleMaxNumber = "";
        private string _studyDeletionConfirmationMessage = "";
        private string _studyDeletionConfirmationMessageFontName = "";
        private string _studyDeletionConfirmationMessageFontSize = "";
        private string _studyDeletionConfirmationMessageMaxNumber = "";
        private string _studyAbortedMessage = "";
        private string _studyAbortedMessageFontName = "";
        private string _studyAbortedMessageFontSize = "";
        private string _studyAbortedMessageMaxNumber = "";
        private string _studyDeletionCompletedMessage = "";
        private string _studyDeletionCompletedMessageFontName = "";
        private string _studyDeletionCompletedMessageFontSize = "";
        private string _studyDeletionCompletedMessageMaxNumber = "";

        /// <summary>
        /// Upper bound 10 and lower bound 0 are what ProgressBarValue clamps against until the
        /// model reports its own Min and Max.
        /// </summary>
        private int _Max = 10;
        private double _value;
        private int _Min;
        private RelayCommand _IncrementAsBackgroundProcess;
        private RelayCommand _ResetCounter;

        /// <summary>
        /// チェックボックスが有効かどうかを判断するプロパティ
        /// </summary>
        public bool DurationCheckState
        {
            get
            {
                // The flag lives only in the model, so this getter reports whatever the model
                // holds, including changes made there.
                return _studyDeleteModel.DurationCheckState;
            }
            set
            {
                _studyDeleteModel.DurationCheckState = value;
                //チェックボックスが有効の場合
                if (_studyDeleteModel.DurationCheckState)
                {
                    //開始日,終了日が有効の場合
                    if (StartDate.DateString != null)
                    {
                        // Checking the box reloads only when both pickers already hold a parsed
                        // date; with either null nothing is reloaded until CheckDates sees the
                        // second date.
                        if (EndDate.DateString != null)
                        {
                            _studyDeleteModel.PopulateImagesWithFilter();//画像を読み込む
                        }
                    }
                }
                else
                {
                    // Unchecking always takes the unfiltered PopulateImages call, with no test of
                    // the dates.
                    _studyDeleteModel.PopulateImages();
                }
                // The change is raised after the reload call returns, so bound views see the new
                // state only once that call has finished.
                OnPropertyChanged("DurationCheckState");
            }
        }

        /// <summary>
        /// スタディ削除呼び出す際の特定の期間チェックボックスのパネル制御用フラグを定義
        /// </summary>
        public bool IsSpecifyDurationCheckBoxEnabled
        {
            get
            {
                return _isSpecifyDurationCheckBoxEnabled;
            }
            // This flag and the three after it are set together by EnableControls and
            // DisableControls; each setter raises PropertyChanged even when the value does not
            // change.
            set
            {
                _isSpecifyDurationCheckBoxEnabled = value;
                OnPropertyChanged("IsSpecifyDurationCheckBoxEnabled");
            }
        }

        /// <summary>
        /// スタディリスト制御用フラグを定義
        /// </summary>
        public bool IsStudyListEnabled
        {
            get
            {
                return _isStudyListEnabled;
            }
            set
            {
                _isStudyListEnabled = value;
                OnPropertyChanged("IsStudyListEnabled");
            }
        }

        /// <summary>
        /// スタディ実行ボタン制御用フラグを定義
        /// </summary>
        public bool IsExecuteButtonEnabled
        {
            get
            {
                return _isExecuteButtonEnabled;
            }
            set
            {
                _isExecuteButtonEnabled = value;
                OnPropertyChanged("IsExecuteButtonEnabled");
            }
        }

        /// <summary>
        /// 閉じるボタン制御用フラグを定義
        /// </summary>
        public bool IsCloseButtonEnabled
        {
            get
            {
                return _isCloseButtonEnabled;
            }
            set
            {
                _isCloseButtonEnabled = value;
                OnPropertyChanged("IsCloseButtonEnabled");
            }
        }

        /// <summary>
        /// 実行ボタンのコマンドを定義
        /// </summary>
        public RelayCommand ExecuteCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance; the lambda ignores the command parameter.
                if (_executeCommand == null)
                {
                    _executeCommand = new RelayCommand(param => this.OnExecuteButtonClick());
                }
                return _executeCommand;
            }
        }

        /// <summary>
        /// 閉じるボタンのコマンドを定義
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Built once on first read; the lambda ignores its parameter and calls
                    // onCloseButtonClick.
                    _closeCommand = new RelayCommand(param => this.onCloseButtonClick());
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// Set in the constructor with DoMultipleChange as its action, so a Selector bound through
        /// SelectionChangedCommand.Bind sends its selection changes there.
        /// </summary>
        public SelectionChangedCommand<Study> StudyListChanged { get; set; }

        public ObservableCollection<Study> StudyListCollection
        {
            get { return _studylist; }
            // Replacing the collection raises StudyListCollection so bound lists switch to the new
            // object; ModelPropertyChanged uses this to pass on the model's list.
            set
            {
                _studylist = value;
                OnPropertyChanged("StudyListCollection");
            }
        }

        public List<Study> SelectedStudy
        {
            get
            {
                // Reads and writes the model's list; DoMultipleChange edits it in place, and
                // assigning a new list raises no PropertyChanged.
                return _studyDeleteModel.SelectedStudy;
            }
            set
            {
                _studyDeleteModel.SelectedStudy = value;
                
            }
        }

        /// <summary>
        /// 開始日のdatepickerのビューモデルのプロパティ
        /// </summary>
        public DatePickerViewModel StartDate
        {
            // DurationCheckState and CheckDates both need this picker's DateString to be non-null
            // before a filtered reload.
            get { return _startDate; }
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// 終了日のdatepickerのビューモデルのプロパティ
        /// </summary>
        public DatePickerViewModel EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Localizeファイル情報を定義
        /// </summary>
        public LocalizeDictionary LocalizeDictionary { get; set; }

        /// <summary>
        /// This caption and those that follow wrap fields that GetLocalizeValues fills; each raises
        /// PropertyChanged with its own property name, so bindings must use those exact spellings,
        /// such as SpecifyDurationFontname.
        /// </summary>
        public string SpecifyDuration
        {
            get { return _specifyDuration; }
            set
            {
                _specifyDuration = value;
                OnPropertyChanged("SpecifyDuration");
            }
        }

        public string SpecifyDurationFontname
        {
            get
            {
                return _specifyDurationFontName;
            }
            set
            {
                _specifyDurationFontName = value;
                OnPropertyChanged("SpecifyDurationFontname");
            }
        }

        public string SpecifyDurationFontsize
        {
            get
            {
                return _specifyDurationFontSize;
            }
            set
            {
                _specifyDurationFontSize = value;
                OnPropertyChanged("SpecifyDurationFontsize");
            }
        }

        public string SpecifyDurationMaxnumber
        {
            get
            {
                return _specifyDurationMaxNumber;
            }
            set
            {
                _specifyDurationMaxNumber = value;
                OnPropertyChanged("SpecifyDurationMaxnumber");
            }
        }

        public string StudyList
        {
            get { return _studyList; }
            set
            {
                _studyList = value;
                OnPropertyChanged("StudyList");
            }
        }

        public string StudyListFontname
        {
            get
            {
                return _studyListFontName;
            }
            set
            {
                _studyListFontName = value;
                OnPropertyChanged("StudyListFontname");
            }
        }

        public string StudyListFontsize
        {
            get
            {
                return _studyListFontSize;
            }
            set
            {
                _studyListFontSize = value;
                OnPropertyChanged("StudyListFontsize");
            }
        }

        public string StudyListMaxnumber
        {
            get
            {
                return _studyListMaxNumber;
            }
            set
            {
                _studyListMaxNumber = value;
                OnPropertyChanged("StudyListMaxnumber");
            }
        }

        public string PatientIDHeader
        {
            get { return _patientIDHeader; }
            set
            {
                _patientIDHeader = value;
                OnPropertyChanged("PatientIDHeader");
            }
        }

        public string PatientNameHeader
        {
            get { return _patientNameHeader; }
            set
            {
                _patientNameHeader = value;
                OnPropertyChanged("PatientNameHeader");
            }
        }

        public string StudyDateHeader
        {
            get { return _studyDateHeader; }
            set
            {
                _studyDateHeader = value;
                OnPropertyChanged("StudyDateHeader");
            }
        }

        public string StudyTimeHeader
        {
            get { return _studyTimeHeader; }
            set
            {
                _studyTimeHeader = value;
                OnPropertyChanged("StudyTimeHeader");
            }
        }

        public string AccessionNoHeader
        {
            get { return _accessionNoHeader; }
            set
            {
                _accessionNoHeader = value;
                OnPropertyChanged("AccessionNoHeader");
            }
        }

        public string ImageCountHeader
        {
            get { return _imageCountHeader; }
            set
            {
                _imageCountHeader = value;
                OnPropertyChanged("ImageCountHeader");
            }
        }

        public string Execute
        {
            get
            {
                return _execute;
            }
            set
            {
                _execute = value;
                OnPropertyChanged("Execute");
            }
        }

        public string ExecuteFontname
        {
            get
            {
                return _executeFontName;
            }
            set
            {
                _executeFontName = value;
                OnPropertyChanged("ExecuteFontname");
            }
        }

        public string ExecuteFontsize
        {
            get
            {
                return _executeFontSize;
            }
            set
            {
                _executeFontSize = value;
                OnPropertyChanged("ExecuteFontsize");
            }
        }

        public string ExecuteMaxnumber
        {
            get
            {
                return _executeMaxNumber;
            }
            set
            {
                _executeMaxNumber = value;
                OnPropertyChanged("ExecuteMaxnumber");
            }
        }

        public string Close
        {
            get
            {
                return _close;
            }
            set
            {
                _close = value;
                OnPropertyChanged("Close");
            }
        }

        public string CloseFontname
        {
            get
            {
                return _closeFontName;
            }
            set
            {
                _closeFontName = value;
                OnPropertyChanged("CloseFontname");
            }
        }

        public string CloseFontsize
        {
            get
            {
                return _closeFontSize;
            }
            set
            {
                _closeFontSize = value;
                OnPropertyChanged("CloseFontsize");
            }
        }

        public string CloseMaxnumber
        {
            get
            {
                return _closeMaxNumber;
            }
            set
            {
                _closeMaxNumber = value;
                OnPropertyChanged("CloseMaxnumber");
            }
        }

        /// <summary>
        /// This message and the three after it expose only their text; GetLocalizeValues fills each
        /// from the key written in its case label.
        /// </summary>
        public string SelectStudyMessage
        {
            get
            {
                return _selectStudyMessage;
            }
            set
            {
                _selectStudyMessage = value;
                OnPropertyChanged("SelectStudyMessage");
            }
        }

        public string MessageBoxTitle
        {
            get
            {
                return _messageBoxTitle;
            }
            set
            {
                _messageBoxTitle = value;
                OnPropertyChanged("MessageBoxTitle");
            }
        }

        public string StudyDeletionConfirmationMessage
        {
            get
            {
                return _studyDeletionConfirmationMessage;
            }
            set
            {
                _studyDeletionConfirmationMessage = value;
                OnPropertyChanged("StudyDeletionConfirmationMessage");
            }
        }

        public string StudyAbortedMessage
        {
            get
            {
                return _studyAbortedMessage;
            }
            set
            {
                _studyAbortedMessage = value;
                OnPropertyChanged("StudyAbortedMessage");
            }
        }

        public string StudyDeletionCompletedMessage
        {
            get
            {
                return _studyDeletionCompletedMessage;
            }
            set
            {
                _studyDeletionCompletedMessage = value;
                OnPropertyChanged("StudyDeletionCompletedMessage");
            }
        }

        /// <summary>
        /// Setting Max or Min does not clamp the current ProgressBarValue again; the new bound
        /// applies from the next value set.
        /// </summary>
        public int Max
        {
            get { return _Max; }
            set
            {
                _Max = value;
                OnPropertyChanged("Max");
            }
        }

        public int Min
        {
            get { return _Min; }
            set
            {
                _Min = value;
                OnPropertyChanged("Min");
            }
        }

        public double ProgressBarValue
        {
            get { return _value; }
            set
            {
                // Clamps into Min..Max: with Min 0 and Max 10, 12 becomes 10, -3 becomes 0 and 4.5
                // is kept. If Min exceeds Max, the upper test runs first, so a value above Max
                // gets Max and any other value gets Min.
                if (value <= _Max)
                {
                    if (value >= _Min)
                    {
                        _value = value;
                    }
                    else
                    {
                        _value = _Min;
                    }
                }
                else
                {
                    _value = _Max;
                }
                // Raised on every set, even when the clamped value equals the old one.
                OnPropertyChanged("ProgressBarValue");
                
            }
        }

        public ICommand IncrementAsBackgroundProcess
        {
            get
            {
                if (_IncrementAsBackgroundProcess == null)
                {
                    // Built on first read; anything this model call changes reaches this view
                    // model only if the model raises ProgressBarValue, Min or Max for
                    // ModelPropertyChanged.
                    _IncrementAsBackgroundProcess = new RelayCommand(param => _studyDeleteModel.IncrementProgressBackgroundWorker());
                }
                return _IncrementAsBackgroundProcess;
            }
        }

        public ICommand ResetCounter
        {
            get
            {
                if (_ResetCounter == null)
                {
                    // Delegates to the model's Reset; the values shown here change only through
                    // the same copied notifications.
                    _ResetCounter = new RelayCommand(param => _studyDeleteModel.Reset());
                }
                return _ResetCounter;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="studyDeleteModel">画像モデル情報を定義</param>
        /// <param name="localizeDictionary">Localize情報を定義</param>
        public StudyDeleteViewModel(StudyDeleteModel studyDeleteModel, LocalizeDictionary localizeDictionary)
        {
            _studyDeleteModel = studyDeleteModel;
            // Order matters: LocalizeDictionary must be set before GetLocalizeValues reads it, and
            // the pickers must exist before anything reaches CheckDates or DurationCheckState,
            // which use StartDate and EndDate.
            LocalizeDictionary = localizeDictionary;

            GetLocalizeValues();

            // Each picker keeps a reference to this view model and calls CheckDates whenever its
            // DateInput text is set.
            _startDate = new DatePickerViewModel(this);
            _endDate = new DatePickerViewModel(this);

            // Only changes the model raises after this line are copied; values it held before are
            // not pulled, so the list stays the local empty collection until the model reports
            // StudyListCollection.
            _studyDeleteModel.PropertyChanged += ModelPropertyChanged;

            // DoMultipleChange receives each SelectionChanged as separate added and removed Study
            // lists.
            StudyListChanged = new SelectionChangedCommand<Study>(DoMultipleChange);
        }

        /// <summary>
        /// Localizeから値を取得
        /// </summary> 
        public void GetLocalizeValues()
        {
            // Scans every entry once; keys without a case are skipped, and if a key appears twice
            // the later entry overwrites the earlier one. LocalizeDictionary and its LocalizeList
            // must be non-null. Fields are written without PropertyChanged, so a view that is
            // already bound does not see values from a later call.
            for (int i = 0; i < LocalizeDictionary.LocalizeList.Count; i++)
            {
                switch (LocalizeDictionary.LocalizeList[i].Key)
                {
                    case "SpecifyDuration":
                        _specifyDuration = LocalizeDictionary.LocalizeList[i].Value;
                        _specifyDurationFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        // The integer settings are stored as text: a FontSize of 14 becomes "14".
                        _specifyDurationFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _specifyDurationMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "Execute":
                        _execute = LocalizeDictionary.LocalizeList[i].Value;
                        _executeFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _executeFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _executeMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "StudyList":
                        _studyList = LocalizeDictionary.LocalizeList[i].Value;
                        _studyListFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyListFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _studyListMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "PatientNameHeader":
                        // Header entries copy text, font name and font size only; their MaxNumber
                        // is not read.
                        _patientNameHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _patientNameHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _patientNameHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "PatientIDHeader":
                        _patientIDHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _patientIDHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _patientIDHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "StudyDateHeader":
                        _studyDateHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _studyDateHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyDateHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "StudyTimeHeader":
                        _studyTimeHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _studyTimeHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyTimeHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "AccessionNoHeader":
                        _accessionNoHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _accessionNoHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _accessionNoHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "ImageCountHeader":
                        _imageCountHeader = LocalizeDictionary.LocalizeList[i].Value;
                        _imageCountHeaderFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _imageCountHeaderFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        break;
                    case "Close":
                        _close = LocalizeDictionary.LocalizeList[i].Value;
                        _closeFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _closeFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _closeMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "SelectStudyMessage":
                        _selectStudyMessage = LocalizeDictionary.LocalizeList[i].Value;
                        _selectStudyMessageFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _selectStudyMessageFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _selectStudyMessageMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "MessageBoxTitle":
                        _messageBoxTitle = LocalizeDictionary.LocalizeList[i].Value;
                        _messageBoxTitleFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _messageBoxTitleFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _messageBoxTitleMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "StudyDeletionConfirmationMessage":
                        _studyDeletionConfirmationMessage = LocalizeDictionary.LocalizeList[i].Value;
                        _studyDeletionConfirmationMessageFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyDeletionConfirmationMessageFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _studyDeletionConfirmationMessageMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    case "StudyAbortedMessage":
                        _studyAbortedMessage = LocalizeDictionary.LocalizeList[i].Value;
                        _studyAbortedMessageFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyAbortedMessageFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _studyAbortedMessageMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                    // The case label spells this key StudyDeltionCompletedMessage, so the
                    // localization entry must use that exact spelling to fill the
                    // completed-message fields.
                    case "StudyDeltionCompletedMessage":
                        _studyDeletionCompletedMessage = LocalizeDictionary.LocalizeList[i].Value;
                        _studyDeletionCompletedMessageFontName = LocalizeDictionary.LocalizeList[i].FontName;
                        _studyDeletionCompletedMessageFontSize = LocalizeDictionary.LocalizeList[i].FontSize.ToString();
                        _studyDeletionCompletedMessageMaxNumber = LocalizeDictionary.LocalizeList[i].MaxNumber.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// 閉じるボタンのメソッド
        /// </summary>
        private void onCloseButtonClick()
        {
            // Closing is left to the model's closeStudyDeletionView; no enable flags change here.
            _studyDeleteModel.closeStudyDeletionView();
        }
        /// <summary>
        /// 実行ボタンのメソッド
        /// </summary>
        private void OnExecuteButtonClick()
        {
            // All control flags are cleared before the deletion call, and nothing in this method
            // sets them again; they stay off until EnableControls runs.
            DisableControls();
            _studyDeleteModel.ExecuteStudyDeletion();
        }

        internal void EnableControls(string type)
        {
            // Only the exact string "Default" keeps Execute disabled; any other value, null
            // included, enables it. EnableControls("Default") leaves Execute false and every other
            // flag true.
            if (type == "Default")
            {
                IsExecuteButtonEnabled = false;
            }
            else
            {
                IsExecuteButtonEnabled = true;
            }
            // Close, the duration check box, both date pickers and the study list are re-enabled
            // whatever type is passed.
            IsCloseButtonEnabled = true;
            IsSpecifyDurationCheckBoxEnabled = true;
            _startDate.IsEnabled = true;
            _endDate.IsEnabled = true;
            IsStudyListEnabled = true;
        }

        internal void DisableControls()
        {
            // Clears all six enable flags, including IsEnabled on both date pickers.
            IsExecuteButtonEnabled = false;
            IsCloseButtonEnabled = false;
            IsSpecifyDurationCheckBoxEnabled = false;
            _startDate.IsEnabled = false;
            _endDate.IsEnabled = false;
            IsStudyListEnabled = false;
        }
        /// <summary>
        /// 開始日と終了日の画像読み込み処理
        /// </summary>
        public void CheckDates()
        {
            //チェックボックスが有効かどうか判断
            if (DurationCheckState)
            {
                //開始日,終了日が有効かどうか判断
                if (StartDate.DateString != null)
                {
                    // CheckDates runs after each DateInput entry and reloads through the filter
                    // only when the box is checked and both dates parse; otherwise it does
                    // nothing. Typing a start date while the end box is empty reloads nothing, and
                    // typing the end date afterwards triggers PopulateImagesWithFilter.
                    if (EndDate.DateString != null)
                    {
                        _studyDeleteModel.PopulateImagesWithFilter();//画像を読み込む
                    }
                }
            }
        }

        private void DoMultipleChange(List<Study> addedItems, List<Study> removedItems)
        {
            // Added items are appended to the model's SelectedStudy list, which must be non-null,
            // and removed items are taken out. List.Remove drops only the first equal entry and
            // ignores items that are absent, and an added item already present is appended again.
            int count = 0;

            if (addedItems.Count > 0)
            {
                count = addedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    SelectedStudy.Add(addedItems[i]);
                }
            }
            if (removedItems.Count > 0)
            {
                count = removedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    SelectedStudy.Remove(removedItems[i]);
                }
            }
            // Execute follows the list size after both updates: selecting A and B gives two
            // entries and enables it, and deselecting both leaves zero and disables it.
            if (SelectedStudy.Count > 0)
            {
                IsExecuteButtonEnabled = true;
            }
            else
            {
                IsExecuteButtonEnabled = false;
            }
        }

        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are matched exactly; only these four are copied and any other change
            // is ignored.
            if (e.PropertyName == "StudyListCollection")
            {
                // The model's collection object is taken as it is, so the view binds to the
                // instance the model fills.
                StudyListCollection = _studyDeleteModel.StudyListCollection;
            }
            if (e.PropertyName == "ProgressBarValue")
            {
                // The model's value goes through this view model's clamp, so if the model raises
                // ProgressBarValue before Max, a value of 25 against the starting Max of 10 is
                // stored as 10.
                ProgressBarValue = _studyDeleteModel.ProgressBarValue;
            }
            if (e.PropertyName == "Min")
            {
                Min = _studyDeleteModel.Min;
            }
            if (e.PropertyName == "Max")
            {
                Max = _studyDeleteModel.Max;
            }
        }
    }
}
