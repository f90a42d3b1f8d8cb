using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using StudyDeletion.View;
using StudyDeletion.ViewModel;
using StudyDeletion.Model;
using System.Collections.ObjectModel;
using System.Globalization;

namespace StudyDeletion.Model
{
   
    /// <summary>
    /// The class that defines the StudyDeleteMode.
    /// </summary>
    public class StudyDeleteModel
    {
        /// <summary>
        /// The application root is the parent of the working directory, resolved once when the
        /// model is built; every config, data and database path below is derived from it.
        /// </summary>
        private const string apppath = @"..";
        private string _applicationRootPath = Path.GetFullPath(apppath);
        /// <summary>
        /// This value is not read by any code in this class.
        /// </summary>
        private const double count = 5000;
        private ObservableCollection<Study> _studyList = new ObservableCollection<Study>();
        private List<Study> _selectedStudy = new List<Study>();
        StudyDeletion.View.StudyDeleteView _studyDeleteView;
        StudyDeletion.ViewModel.StudyDeleteViewModel _studyDeleteViewModel;
        private string _role;
        string imagePath = string.Empty;
 		string autoProcPath = string.Empty;
        string displayPath = string.Empty;
        string headerPath = string.Empty;
        string pastImagePath = string.Empty;
        string _absolutePath = string.Empty;
        LocalizeDictionary LocalizeinfoObj = null;
        /// <summary>
        /// Upper bound given to the view model's progress range.
        /// </summary>
        int _maxCount = 100;
        DBAccessor _dbAccessor = null;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private bool _durationCheckState = false;
        /// <summary>
        /// This list is overwritten for each selected study, so it only ever holds the image
        /// entries of the study currently being deleted.
        /// </summary>
        List<SelectedStudyOutputInfo> ExposeImageInfoList;

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isInProgress;
        private int _min = 0;
        private int _max = 0;
        private int _value = 0;

        public string Role
        {
            get { return _role; }
            set { _role = value; }

        }

        /// <summary>
        /// Gets or sets the StudyList which will be the Data Context
        /// of the StudyDeleteView.
        /// </summary>
        public ObservableCollection<Study> StudyListCollection
        {
            get
            {
                return _studyList;
            }
            set
            {
                _studyList = value;
                // The setter dereferences the view model, so it must not be assigned before the
                // constructor has created _studyDeleteViewModel.
                _studyDeleteViewModel.StudyListCollection = this._studyList;
                OnPropertyChanged("StudyListCollection");
            }
        }

        /// <summary>
        /// Gets or sets the selected study in the list.
        /// </summary>
        public List<Study> SelectedStudy
        {
            get
            {
                return _selectedStudy;
            }
            set
            {
                _selectedStudy = value;
            }
        }

        /// <summary>
        /// Gets or sets the DurationFilter state to be checked.
        /// </summary>
        public bool DurationCheckState
        {
            get
            {
                return _durationCheckState;
            }
            set
            {
                _durationCheckState = value;
            }
        }


        /// <summary>
        /// In Progress Boolean flag, used to mark if the utility is in progress.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                return _isInProgress;
            }
            set
            {
                _isInProgress = value;
            }
        }

        public bool IsNotInProgress
        {
            get
            {
                return !IsInProgress;
            }
        }

        /// <summary>
        /// Current Value of the Progress Bar
        /// </summary>
        public int ProgressBarValue
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        /// <summary>
        /// Constructor for StudyDeleteModel.
        /// </summary>
        public StudyDeleteModel(string role)
        {
            // Role must be set before PopulateImages runs, because a "User" role leaves the list
            // empty.
            Role = role;
            LocalizeinfoObj = new LocalizeDictionary();
            // The settings and the localized dictionary must load before the view model is built,
            // since the view model receives the dictionary; a missing config file throws here and
            // no window opens.
            LocalizeinfoObj = LoadSetting();
            _dbAccessor = new DBAccessor(_applicationRootPath);
            InitializeImagePath();
            _studyDeleteViewModel = new ViewModel.StudyDeleteViewModel(this, LocalizeinfoObj);
            _studyDeleteViewModel.Min = 0;
            _studyDeleteViewModel.Max = _maxCount;
            _studyDeleteView = new StudyDeleteView();
            _studyDeleteView.DataContext = _studyDeleteViewModel;
            _studyDeleteViewModel.EnableControls("Default");
            this.PopulateImages();

            // ShowDialog blocks, so the constructor does not return until the window is closed.
            _studyDeleteView.ShowDialog();
        }

        public int Min
        {
            get
            {
                return _min;
            }
            set
            {
                _min = value;
                OnPropertyChanged("Min");
            }
        }
        public int Max
        {
            get
            {
                return _max;
            }
            set
            {
                _max = value;

                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Function to Load StudyDeletionDomainextender.xml
        /// </summary>
        /// <returns>Localized dictionary for StudyDeletionDomainExtender.xml</returns>
        private LocalizeDictionary LoadSetting()
        {
            PlatformSetting platformSetting = new PlatformSetting();
            LocalizeDictionary localeDictionary = new LocalizeDictionary();
            XmlSerializer platformSerializer = null;
            TextReader platformfile = null;
            string locale = string.Empty;
            platformSerializer = new XmlSerializer(typeof(PlatformSetting));
            // Reading the platform settings first is required because their Locale picks the
            // language folder of the localized file.
            platformfile = new StreamReader(_applicationRootPath + "\\Config\\System\\Platform\\System\\Platform\\PlatformSetting.xml");
            platformSetting = (PlatformSetting)platformSerializer.Deserialize(platformfile);
            platformfile.Close();

            locale = platformSetting.Locale;
            
            #region localised mapping
            string StudyDeleteFile = _applicationRootPath + @"\Config\System\Platform\System\Language\" + locale + @"\StudyDeletionDomainExtender.xml";
            FileStream fs1 = null;
            XmlSerializer serializer = null;
            fs1 = new FileStream(StudyDeleteFile, FileMode.Open, FileAccess.Read);
            serializer = new XmlSerializer(typeof(LocalizeDictionary));
            localeDictionary = (LocalizeDictionary)serializer.Deserialize(fs1);
            fs1.Close();
            #endregion
           

            return localeDictionary;
        }

        /// <summary>
        /// Method to invoke the StudyDeleteView Close function.
        /// </summary>
        internal void closeStudyDeletionView()
        {
            _studyDeleteView.Close();
        }

        /// <summary>
        /// Function to execute Deletion of the selected study.
        /// </summary>
        internal void ExecuteStudyDeletion()
        {
            // With nothing selected, the confirmation is skipped and the controls are re-enabled
            // straight away.
            if (SelectedStudy.Count > 0)
            {
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(_studyDeleteViewModel.StudyDeletionConfirmationMessage, _studyDeleteViewModel.MessageBoxTitle,System.Windows.MessageBoxButton.OKCancel,System.Windows.MessageBoxImage.Question);
                {
                    if (result == System.Windows.MessageBoxResult.OK)
                    {
                        // On OK, the deletion runs on a background worker, and the completion
                        // handler re-enables the controls.
                        IncrementProgressBackgroundWorker();
                    }
                    else
                    {
                        _studyDeleteViewModel.EnableControls("Current");
                    }
                }                    
            }
            else
            {
                System.Windows.MessageBox.Show(_studyDeleteViewModel.SelectStudyMessage, _studyDeleteViewModel.MessageBoxTitle);
                _studyDeleteViewModel.EnableControls("Current");
            }
        }

        /// <summary>
        /// Function to initialise ImagePath,AutoProc Path, 
        /// DisplayPath, HeaderPath and PastImagePath.
        /// </summary>
        private void InitializeImagePath()
        {
            _absolutePath = _applicationRootPath;
            imagePath = _absolutePath + @"\Data\Image";
            autoProcPath = _absolutePath + @"\Data\Autoproc";
            displayPath = _absolutePath + @"\Data\Display";
            headerPath = _absolutePath + @"\Data\Header";
            pastImagePath = _absolutePath + @"\Data\PastImage";
        }


        /// <summary>
        /// Function to populate the StudyList
        /// </summary>
        internal void PopulateImages()
        {
            string query = string.Empty;
            // For the "User" role no query runs and the list keeps its current contents.
            if (Role != "User")
            {
                // Clear empties the current collection, which is still bound to the view, before
                // the fresh collection is assigned below.
                this.StudyListCollection.Clear();
                query = "SELECT STUDY_ID, PERFORMED_PS_LID, PPS_START_DATE, PATIENT_ID, PATIENT_NAME_SINGLE, PATIENT_NAME_IDEO,";
                query = query + " PATIENT_NAME_PHONO, STUDY_DATE, STUDY_TIME, ACCESSION_NO, IMAGE_COUNT, HOST_OUTPUT_STATUS, MEDIA_OUTPUT_STATUS ";
                query = query + " FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_INSTANCE_UID IS NOT NULL";
                StudyListCollection = _dbAccessor.GetStudyList(query);
            }
        }
        /// <summary>
        /// Function to populate the StudyList with Filter Criteria.
        /// </summary>
        internal void PopulateImagesWithFilter()
        {
           string query = string.Empty;
            if (Role != "User")
            {
                // Both dates are placed between # delimiters in the SQL, month first as Jet reads
                // them, whatever the culture. The caller only runs this when both are non-null;
                // with a null date the condition would be incomplete.
                _startDate = _studyDeleteViewModel.StartDate.DateString;
                _endDate = _studyDeleteViewModel.EndDate.DateString;

                query = "Select STUDY_ID, PERFORMED_PS_LID, PPS_START_DATE, PATIENT_ID, PATIENT_NAME_SINGLE, PATIENT_NAME_IDEO, PATIENT_NAME_PHONO, ";
                query = query + " STUDY_DATE, STUDY_TIME, ACCESSION_NO, IMAGE_COUNT, HOST_OUTPUT_STATUS, MEDIA_OUTPUT_STATUS " +
                    " FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_INSTANCE_UID IS NOT NULL AND ( STUDY_DATE >= #" + string.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm:ss}", _startDate) + "# AND " +
                    " STUDY_DATE <= #" + string.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm:ss}", _endDate) + "# ) ";
                StudyListCollection = _dbAccessor.GetStudyList(query);
           }
        }

        /// <summary>
        /// Function to initilaise Study deletion.
        /// </summary>
        /// <param name="sourcePath"></param>
        private void StudyDeletion(string sourcePath)
        {
            InitializeStudyFiles();
        }


        /// <summary>
        /// Function to get the study(ies) details.
        /// </summary>
        private void InitializeStudyFiles()
        {
            // A failure ends the deletion here and reaches worker_RunWorkerCompleted as e.Error,
            // so the study whose files could not all be deleted keeps its row.
            string query = string.Empty;
            foreach (Study study in SelectedStudy)
            {
                // A study is skipped if either its host or its media output status is 2, so only
                // studies whose status is not 2 for both are removed.
                if (study.HostOutputStatus != 2 && study.MediaOutputStatus != 2)
                {
                    query = string.Empty;
                    query = "SELECT EXPOSE_IMAGE_INFO_LID, MEDIA_OUTPUT_FLAG, HOST_OUTPUT_STATUS, IMAGER_OUTPUT_STATUS";
                    query = query + " FROM EXPOSE_IMAGE_INFO_TBL";
                    query = query + " WHERE EXPOSURE_KEY_LID IN";
                    query = query + " (SELECT EXPOSURE_KEY_LID FROM EXPOSURE_KEY_TBL";
                    query = query + " WHERE PERFORMED_CODE_SQ_LID IN";
                    query = query + " (SELECT PERFORMED_CODE_SQ_LID FROM PERFORMED_CODE_SQ_TBL";
                    query = query + " WHERE PERFORMED_PS_LID IN";
                    query = query + " (SELECT PERFORMED_PS_LID FROM PERFORMED_PROCEDURE_STEP_TBL";
                    // Single quotes are doubled so a study ID containing an apostrophe stays
                    // inside the string literal; a null ID matches the empty string.
                    query = query + " WHERE STUDY_ID = '" + (study.StudyID ?? string.Empty).Replace("'", "''") + "')))";
                  
                    ExposeImageInfoList = _dbAccessor.GetImageInfoLID(query);
                    foreach (SelectedStudyOutputInfo info in ExposeImageInfoList)
                    {
                        // Files are removed for every image entry before the study row is deleted,
                        // because the image entries are found through that row.
                        DeleteStudyFiles(info.ExposeImageInfoLID);
                    }
                    InitializeDB(study.StudyID);
                }
               
            }
         }

        /// <summary>
        /// Function to delete the selected study files in 
        ///the source location.
        /// </summary>
        /// <param name="imageLID">image Lid</param>
        private void DeleteStudyFiles(int imageLID)
        {
            if (Directory.Exists(imagePath))
            {
                DirectoryInfo dir = new DirectoryInfo(imagePath);
                foreach (var dir1 in dir.GetDirectories())
                {
                    DeleteStudy(dir1, imageLID);
                    // Subfolders left empty after the deletion are removed as well; the same rule
                    // applies to each of the five data roots.
                    if (dir1.GetFiles().Count() == 0)
                        dir1.Delete();
                }
                  
            }
            if (Directory.Exists(autoProcPath))
            {
                DirectoryInfo dir = new DirectoryInfo(autoProcPath);
                foreach (var dir1 in dir.GetDirectories())
                {
                    DeleteStudy(dir1, imageLID);
                    if (dir1.GetFiles().Count() == 0)
                        dir1.Delete();
                }
            }
            if (Directory.Exists(displayPath))
            {
                DirectoryInfo dir = new DirectoryInfo(displayPath);
                foreach (var dir1 in dir.GetDirectories())
                {
                    DeleteStudy(dir1, imageLID);
                    if (dir1.GetFiles().Count() == 0)
                        dir1.Delete();
                }
            }
            if (Directory.Exists(headerPath))
            {
                DirectoryInfo dir = new DirectoryInfo(headerPath);
                foreach (var dir1 in dir.GetDirectories())
                {
                    DeleteStudy(dir1, imageLID);
                    if (dir1.GetFiles().Count() == 0)
                        dir1.Delete();
                }
            }
            if (Directory.Exists(pastImagePath))
            {
                DirectoryInfo dir = new DirectoryInfo(pastImagePath);
                foreach (var dir1 in dir.GetDirectories())
                {
                    DeleteStudy(dir1, imageLID);
                    if (dir1.GetFiles().Count() == 0)
                        dir1.Delete();
                }
            }

         }

        /// <summary>
        /// Function to delete study from the folder corresponding to 
        /// image Lid
        /// </summary>
        /// <param name="dirInfo">path</param>
        /// <param name="imageLID">image lid</param>
        private void DeleteStudy(DirectoryInfo dirInfo, int imageLID)
        {
            string[] arr = null;
            string intstring = string.Empty;
            foreach (var file in dirInfo.GetFiles())
            {
                intstring = string.Empty;
                arr = null;
                // Only the part of the file name before the first dot is compared; for example,
                // "1234.raw" matches image entry 1234.
                arr = file.Name.Split('.'); 
                intstring = arr.First();
                // A name whose first part is not an integer belongs to no image entry and is kept.
                int fileLID;
                if (int.TryParse(intstring, out fileLID) && imageLID.Equals(fileLID))
                {
                    // Attributes are cleared first because File.Delete fails on read-only files.
                    File.SetAttributes(file.FullName, FileAttributes.Normal);
                    File.Delete(file.FullName);
                    // This runs on the worker thread. It adds one step per deleted file and per
                    // deleted study row, so the bar can pass Max before AdjustValue runs.
                    _studyDeleteViewModel.ProgressBarValue = _studyDeleteViewModel.ProgressBarValue + 1;
                }
            }
        }
        

        /// <summary>
        /// Function to Initilaise database.
        /// </summary>
        /// <param name="studyId">study Id</param>
        private void InitializeDB(string studyId)
        {
            string query = string.Empty;
            // This deletes only the study's row in the procedure step table; rows in the related
            // tables queried earlier are left as they are.
            query = "DELETE * FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_ID = '" + (studyId ?? string.Empty).Replace("'", "''") + "'";
            _dbAccessor.DeleteOperation(query);
            _studyDeleteViewModel.ProgressBarValue = _studyDeleteViewModel.ProgressBarValue + 1;
        }

        public void IncrementProgressBackgroundWorker()
        {
            // Already in progress, so do not proceed.
            if (this.IsInProgress) return;

            // Get everything into a fresh state.
            this.Reset();
            this.IsInProgress = true;

            // Setup BackgroundWorker
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();

        }
        /// <summary>
        /// Function to perforn the background task 
        /// ie., deleting study folder in the source location.
        /// </summary>
        public void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            StudyDeletion(_applicationRootPath);
            // This fills the bar to Max after the work ends, whatever number of steps were
            // counted.
            AdjustValue();

        }

        /// <summary>
        /// Function to handle on completion of background work.
        /// </summary>
        public void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.IsInProgress = false;
            System.Windows.MessageBox.Show(e.Error == null ? _studyDeleteViewModel.StudyDeletionCompletedMessage : _studyDeleteViewModel.StudyAbortedMessage, _studyDeleteViewModel.MessageBoxTitle);
            _studyDeleteViewModel.EnableControls("Current");

            //Reset progress bar.
            this.Reset();

            // Refresh list by invoking the PopulateImages function
            if(DurationCheckState)
            {
               // If the filter is on but a date is missing, the list is not refreshed at all.
               if(_studyDeleteViewModel.StartDate.DateString != null)
               {
                   if(_studyDeleteViewModel.EndDate.DateString != null)
                   {
                       PopulateImagesWithFilter();
                   }
               }
            }
            else
            {
               PopulateImages();
            }
        }


        /// <summary>
        /// Function to reset the Progress Bar value.
        /// </summary>
        public void Reset()
        {
            // This resets the model's own value; its notification carries it through
            // ModelPropertyChanged into the view model's ProgressBarValue that the deletion steps
            // increment.
            this.ProgressBarValue = this.Min;
        }

        /// <summary>
        /// Function to adjust the progress bar value.
        /// </summary>
        public void AdjustValue()
        {
            // This only raises the value, up to Max, and never lowers a value that is already
            // above Max.
            _studyDeleteViewModel.ProgressBarValue = _studyDeleteViewModel.ProgressBarValue < _studyDeleteViewModel.Max ? _studyDeleteViewModel.Max : _studyDeleteViewModel.ProgressBarValue;
        }

        private void OnPropertyChanged(string pPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }
    }
}
