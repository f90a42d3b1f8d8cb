/*
 * Reads study and image rows from a local Jet database file and runs delete statements against it,
 * turning query rows into Study and SelectedStudyOutputInfo objects. One OleDbConnection and one
 * OleDbCommand are built in the constructor and reused by every method. Each method writes its SQL
 * into that command's CommandText, opens the connection through OpenDBConnection and closes it
 * again in a finally block, so no connection stays open between calls. GetStudyList discards any
 * exception and returns whatever it had built, while GetImageInfoLID and DeleteOperation let
 * exceptions reach the caller.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

namespace StudyDeletion.Model
{
    public class DBAccessor
    {
        #region fields
        /// <summary>
        /// Built once from the constructor's sourcePath; the database file is always sourcePath
        /// followed by \Data\DB\LocalDB.mdb.
        /// </summary>
        private string localDBConnectionString;

        /// <summary>
        /// Holds the list returned by the most recent GetImageInfoLID call; each call replaces it
        /// with a new list rather than appending to it.
        /// </summary>
        private List<SelectedStudyOutputInfo> SelectStudyInfoList;
        #endregion

        #region properties
        /// <summary>
        /// Assigned to LocalDBCommand.Connection in the constructor; the open and close helpers
        /// check the command's connection, so replacing this property later does not change which
        /// connection the queries use.
        /// </summary>
        public OleDbConnection LocalDBConnection { get; set; }
        
        /// <summary>
        /// Shared by all queries; each call overwrites CommandText, so the text left by the
        /// previous call is never reused.
        /// </summary>
        public OleDbCommand LocalDBCommand { get; set; }
        #endregion

        #region constructor
        public DBAccessor(string sourcePath)
        {
            // Uses the Jet 4.0 OLE DB provider; nothing in the constructor opens or checks the
            // file, so a bad path only shows up when the first query opens the connection.
            localDBConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + "\\Data\\DB\\LocalDB.mdb;" + "User Id=;" + "Password=;";

            LocalDBConnection = new OleDbConnection(localDBConnectionString);

            LocalDBCommand = new OleDbCommand();
            LocalDBCommand.Connection = LocalDBConnection;
        }
        #endregion
        
        private void OpenDBConnection()
        {
            // Opens only when the state is anything other than Open, so calling it while already
            // open does nothing.
            if (LocalDBCommand.Connection.State != ConnectionState.Open)
            {
                LocalDBCommand.Connection.Open();
            }
        }

        private void CloseDBConnection()
        {
            // Closes only an open connection, which matters after GetStudyList, where closing the
            // reader has already closed it.
            if (LocalDBCommand.Connection.State == ConnectionState.Open)
            {
                LocalDBCommand.Connection.Close();
            }
        }

        /// <summary>
        /// The query must return every column read below, from STUDY_ID through IMAGE_COUNT; a
        /// missing column throws inside the try, is caught, and an empty or partial collection
        /// comes back.
        /// </summary>
        public ObservableCollection<Study> GetStudyList(string queryString)
        {
            ObservableCollection<Study> _allStudyList = new ObservableCollection<Study>();

            System.Data.DataTable _selectStudyListTable  = new System.Data.DataTable();
            // The invariant locale keeps the table's string comparisons independent of the machine
            // culture.
            _selectStudyListTable.Locale = CultureInfo.InvariantCulture;

            OpenDBConnection();
            LocalDBCommand.CommandText = queryString;

            try
            {
                // CommandBehavior.CloseConnection ties the connection to the reader, so closing
                // the reader after the loop also closes the connection.
                OleDbDataReader _selectStudyListReader = LocalDBCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                // Load is skipped for an empty result, which leaves the table with no rows and the
                // returned collection empty.
                if (_selectStudyListReader.HasRows)
                {
                    _selectStudyListTable.Load(_selectStudyListReader);
                }

                Study _studyInfo;
                DateTime? _studyDateTime;
                DateTime? _studyTimeValue;
                string _consolidatedPatientName;

                foreach (DataRow row in _selectStudyListTable.Rows)
                {
                    // The locals are reset for every row so that no value carries over from the
                    // previous row when a column is DBNull.
                    _studyInfo = new Study();
                    _studyDateTime = null;
                    _studyTimeValue = null;
                    _consolidatedPatientName = string.Empty;


                    _studyInfo.StudyID = row["STUDY_ID"] == System.DBNull.Value ? string.Empty : row["STUDY_ID"].ToString();
                    _studyInfo.PerformedPsLID = row["PERFORMED_PS_LID"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["PERFORMED_PS_LID"]);
                    // A null start date becomes default(DateTime), that is DateTime.MinValue, not
                    // null.
                    _studyInfo.PpsStartDate = row["PPS_START_DATE"]  == System.DBNull.Value ? new DateTime() : System.Convert.ToDateTime(row["PPS_START_DATE"]);
                    _studyInfo.PatientID = row["PATIENT_ID"] == System.DBNull.Value ? string.Empty : row["PATIENT_ID"].ToString();
                    _studyInfo.PatientNameSingle = row["PATIENT_NAME_SINGLE"] == System.DBNull.Value ? string.Empty : row["PATIENT_NAME_SINGLE"].ToString();
                    _studyInfo.PatientNameIdeo = row["PATIENT_NAME_IDEO"] == System.DBNull.Value ? string.Empty : row["PATIENT_NAME_IDEO"].ToString();
                    _studyInfo.PatientNamePhono = row["PATIENT_NAME_PHONO"] == System.DBNull.Value ? string.Empty : row["PATIENT_NAME_PHONO"].ToString();

                    _studyInfo.HostOutputStatus = row["HOST_OUTPUT_STATUS"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["HOST_OUTPUT_STATUS"]);
                    _studyInfo.MediaOutputStatus = row["MEDIA_OUTPUT_STATUS"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["MEDIA_OUTPUT_STATUS"]);

                    // 患者名称の統合
                    if (!string.IsNullOrEmpty(_studyInfo.PatientNameSingle))
                    {
                        // Non-empty name parts are joined with '=' in Single, Ideo, Phono order,
                        // skipping empty ones: Single "A", Ideo "", Phono "C" gives "A=C"; Single
                        // "", Ideo "B", Phono "C" gives "B=C"; all three empty gives the empty
                        // Phono value.
                        _consolidatedPatientName = _studyInfo.PatientNameSingle;

                        if (!string.IsNullOrEmpty(_studyInfo.PatientNameIdeo))
                        {
                            _consolidatedPatientName += "=" + _studyInfo.PatientNameIdeo;
                        }

                        if (!string.IsNullOrEmpty(_studyInfo.PatientNamePhono))
                        {
                            _consolidatedPatientName += "=" + _studyInfo.PatientNamePhono;
                        }
                    }
                    else if (!string.IsNullOrEmpty(_studyInfo.PatientNameIdeo))
                    {
                        _consolidatedPatientName = _studyInfo.PatientNameIdeo;

                        if (!string.IsNullOrEmpty(_studyInfo.PatientNamePhono))
                        {
                            _consolidatedPatientName += "=" + _studyInfo.PatientNamePhono;
                        }
                    }
                    else
                    {
                        _consolidatedPatientName = _studyInfo.PatientNamePhono;
                    }

                    // Overwrites PatientNameSingle with the joined name, while PatientNameIdeo and
                    // PatientNamePhono keep their separate values.
                    _studyInfo.PatientNameSingle = _consolidatedPatientName;

                    // A null STUDY_DATE leaves the nullable unset and StudyDate empty; otherwise
                    // the yyyy/MM/dd pattern is applied, and the '/' in it is replaced by the
                    // current culture's date separator.
                    if (row["STUDY_DATE"] != System.DBNull.Value)
                    {
                        _studyDateTime = System.Convert.ToDateTime(row["STUDY_DATE"]);
                    }

                    // 日時の表示形式を変更
                    _studyInfo.StudyDate = !_studyDateTime.HasValue ? string.Empty : string.Format("{0:yyyy/MM/dd}", _studyDateTime);


                    // STUDY_TIME goes through Convert.ToDateTime and only its HH:mm:ss part is
                    // shown, so any date portion in that column is dropped.
                    if (row["STUDY_TIME"] != System.DBNull.Value)
                    {
                        _studyTimeValue = System.Convert.ToDateTime(row["STUDY_TIME"]);
                    }

                    // 時刻の表示形式を変更
                    _studyInfo.StudyTime = !_studyTimeValue.HasValue ? string.Empty : string.Format("{0:HH:mm:ss}", _studyTimeValue);
                    _studyInfo.AccessionNo = row["ACCESSION_NO"] == System.DBNull.Value ? string.Empty : row["ACCESSION_NO"].ToString();
                    _studyInfo.ImageCount = row["IMAGE_COUNT"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["IMAGE_COUNT"]);

                    _allStudyList.Add(_studyInfo);
                }

                // Because of CloseConnection this also closes the connection; when an exception
                // jumps to the catch, this line is skipped.
                _selectStudyListReader.Close();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Clearing the table does not affect the Study objects already built, which stay
                // in the returned collection.
                _selectStudyListTable.Clear();
                CloseDBConnection();
            }

            return _allStudyList;
        }

        /// <summary>
        /// Returns image rows for the given query; a null status column reads as 0, and a failed
        /// query is thrown to the caller.
        /// </summary>
        internal List<SelectedStudyOutputInfo> GetImageInfoLID(string sqlQuery)
        {
            System.Data.DataTable _selectImageInfoTable = new System.Data.DataTable();
           
            // A new list is made on every call, so a list returned earlier is not changed by later
            // calls.
            SelectStudyInfoList = new List<SelectedStudyOutputInfo>();

            _selectImageInfoTable.Locale = CultureInfo.InvariantCulture;

            LocalDBCommand.CommandText = sqlQuery;

            OpenDBConnection();

            try
            {
                // No CommandBehavior is given here, so the reader does not close the connection;
                // the finally block does that after Dispose releases the reader.
                OleDbDataReader _selectImageInfoReader = LocalDBCommand.ExecuteReader();

                // Unlike GetStudyList, Load runs even for an empty result, which then yields no
                // rows and an empty list.
                _selectImageInfoTable.Load(_selectImageInfoReader);
                SelectedStudyOutputInfo _studyInfo;

                foreach (DataRow row in _selectImageInfoTable.Rows)
                {
                    _studyInfo = new SelectedStudyOutputInfo();

                    // This column has no DBNull check: Convert.ToInt32 on DBNull throws
                    // InvalidCastException, which passes through the finally block to the caller.
                    _studyInfo.ExposeImageInfoLID = System.Convert.ToInt32(row["EXPOSE_IMAGE_INFO_LID"]);
                    // MediaOutputStatus is read from the MEDIA_OUTPUT_FLAG column, not from a
                    // MEDIA_OUTPUT_STATUS column as in GetStudyList.
                    _studyInfo.MediaOutputStatus = row["MEDIA_OUTPUT_FLAG"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["MEDIA_OUTPUT_FLAG"]);
                    _studyInfo.HostOutputStatus = row["HOST_OUTPUT_STATUS"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["HOST_OUTPUT_STATUS"]);
                    _studyInfo.ImagerOutputStatus = row["IMAGER_OUTPUT_STATUS"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(row["IMAGER_OUTPUT_STATUS"]);

                    SelectStudyInfoList.Add(_studyInfo);
                }

               _selectImageInfoReader.Dispose();
            }
            finally
            {
                CloseDBConnection();
            }

            return SelectStudyInfoList;
        }

        /// <summary>
        /// Runs a non-query statement; a failure is thrown to the caller.
        /// </summary>
        internal void DeleteOperation(string sqlQuery)
        {
            try
            {
                // Open sits inside the try so the finally close runs whenever opening succeeded;
                // the row count from ExecuteNonQuery is discarded, so a statement that matches no
                // rows ends the same way as one that deletes some.
                OpenDBConnection();
                LocalDBCommand.CommandText = sqlQuery;
                LocalDBCommand.ExecuteNonQuery();
            }
            finally
            {
                CloseDBConnection();
            }
        }
    }
}
