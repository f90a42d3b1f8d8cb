/*
 * Holds one study row as GetStudyList builds it, with values already shaped for display rather
 * than raw column values. That method turns null columns into empty strings, 0 or
 * default(DateTime), so the strings it sets are never null. The type itself checks nothing, and
 * every setter accepts any value, so objects built elsewhere carry no such guarantees.
 */
using System;

namespace StudyDeletion.Model
{
    public class Study
    {
        #region fields
        private string _studyID;
        /// <summary>
        /// Backs PerformedPsLID and is 0 when the source column was null.
        /// </summary>
        private int _psLID;
        /// <summary>
        /// Set to default(DateTime) when the source column was null.
        /// </summary>
        private DateTime _ppsStartDate;
        private string _patientID;
        /// <summary>
        /// After GetStudyList this holds the names joined with '=', not the single-name column
        /// alone.
        /// </summary>
        private string _patientNameSingle;
        private string _patientNameIdeo;
        private string _patientNamePhono;
        /// <summary>
        /// Already-formatted text from the yyyy/MM/dd pattern, or empty, rather than a parsed date.
        /// </summary>
        private string _studyDate;
        /// <summary>
        /// Time-of-day text in HH:mm:ss form, or empty when the column was null.
        /// </summary>
        private string _studyTime;
        private string _accessionNo;
        private int _ImageCount;

        private int _hostOutputStatus;
        private int _mediaOutputStatus;

        #endregion

        #region properties
        public string StudyID
        {
            get { return _studyID; }
            set { _studyID = value; }
        }
        
        public int PerformedPsLID
        {
            get { return _psLID; }
            set { _psLID = value; }
        }
        
        public DateTime PpsStartDate
        {
            get { return _ppsStartDate; }
            set { _ppsStartDate = value; }
        }
        
        public string PatientID
        {
            get { return _patientID; }
            set { _patientID = value; }
        }
        
        public string PatientNameSingle
        {
            get { return _patientNameSingle; }
            set { _patientNameSingle = value; }
        }
        
        public string PatientNameIdeo
        {
            get { return _patientNameIdeo; }
            set { _patientNameIdeo = value; }
        }
        
        public string PatientNamePhono
        {
            get { return _patientNamePhono; }
            set { _patientNamePhono = value; }
        }
        
        public string StudyDate
        {
            get { return _studyDate; }
            set { _studyDate = value; }
        }

        public string StudyTime
        {
            get { return _studyTime; }
            set { _studyTime = value; }

        }
        
        public string AccessionNo
        {
            get { return _accessionNo; }
            set { _accessionNo = value; }
        }
        
        public int ImageCount
        {
            get { return _ImageCount; }
            set { _ImageCount = value; }
        }
        
        public int HostOutputStatus
        {
            get { return _hostOutputStatus; }
            set { _hostOutputStatus = value; }
        }
        
        public int MediaOutputStatus
        {
            get { return _mediaOutputStatus; }
            set { _mediaOutputStatus = value; }
        }
        #endregion
        
        #region constructor
        public Study()
        {
        }
        #endregion
    }
}
