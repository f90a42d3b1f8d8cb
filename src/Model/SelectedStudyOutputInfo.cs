/*
 * Carries the output state of one image row as GetImageInfoLID reads it: the row's LID plus media,
 * host and imager status codes, each set to 0 when its column was null. MediaOutputStatus is
 * filled from the MEDIA_OUTPUT_FLAG column. The class has no logic beyond plain get and set.
 */
using System.Data.OleDb;

namespace StudyDeletion.Model
{
    public class SelectedStudyOutputInfo
    {
        #region Fields
        private int _exposeImageInfoLID;
        private int _mediaOutputStatus;
        private int _hostOutputStatus;
        private int _imagerOutputStatus;
        #endregion

        #region properties
        public int ExposeImageInfoLID
        {
            get { return _exposeImageInfoLID; }
            set { _exposeImageInfoLID = value; }
        }
        
        public int MediaOutputStatus
        {
            get { return _mediaOutputStatus; }
            set { _mediaOutputStatus = value; }
        }
        
        public int HostOutputStatus
        {
            get { return _hostOutputStatus; }
            set { _hostOutputStatus = value; }
        }
        
        public int ImagerOutputStatus
        {
            get { return _imagerOutputStatus; }
            set { _imagerOutputStatus = value; }
        }
        #endregion

        #region constructor
            public SelectedStudyOutputInfo()
        { }
        #endregion

    }
}
