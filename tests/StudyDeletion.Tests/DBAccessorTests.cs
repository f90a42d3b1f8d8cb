/*
 * Runs DBAccessor on a SQLite database file built from the shipped LocalDB.sql in a fresh
 * temporary root, so each test starts with empty tables. It also checks the shipped configuration
 * XML and the view models' change notifications. Each DBAccessorTests instance builds its root in
 * the constructor and seeds rows through Execute on plain SQLite connections. It then calls
 * DBAccessor with the same SQL text the model builds and deletes the root in Dispose. OleDbCommand
 * rewrites that SQL's DELETE * and #date# literals into SQLite's form before it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Data.Sqlite;
using StudyDeletion.Model;
using Xunit;

namespace StudyDeletion.Tests
{
    /// <summary>
    /// Runs DBAccessor, with the SQL that StudyDeleteModel sends, on a LocalDB.mdb made from the
    /// shipped Data/DB/LocalDB.sql under a temporary application root.
    /// </summary>
    public class DBAccessorTests : IDisposable
    {
        // StudyDeleteModel.PopulateImages
        private const string ListQuery = "SELECT STUDY_ID, PERFORMED_PS_LID, PPS_START_DATE, PATIENT_ID, PATIENT_NAME_SINGLE, PATIENT_NAME_IDEO,"
            + " PATIENT_NAME_PHONO, STUDY_DATE, STUDY_TIME, ACCESSION_NO, IMAGE_COUNT, HOST_OUTPUT_STATUS, MEDIA_OUTPUT_STATUS "
            + " FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_INSTANCE_UID IS NOT NULL";

        /// <summary>
        /// The GUID gives each test instance its own root, so tests never share a database file.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "StudyDeletion.Tests." + Guid.NewGuid().ToString("N"));
        private readonly DBAccessor _dbAccessor;

        public DBAccessorTests()
        {
            // SQLite creates a database file but not its folder, so Data/DB must exist before the
            // schema script runs.
            Directory.CreateDirectory(Path.Combine(_root, "Data", "DB"));
            // The default SqliteConnection in Execute creates LocalDB.mdb here. The
            // OleDbConnection that DBAccessor uses opens in ReadWrite mode and would fail on a
            // missing file.
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "DB", "LocalDB.sql")));
            // StudyDeleteModel passes the application root.
            _dbAccessor = new DBAccessor(_root);
        }

        public void Dispose()
        {
            // Pooled SQLite connections keep the file open, so clearing the pools first lets
            // Directory.Delete remove it.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_root, true);
        }

        private void Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(_root, "Data", "DB", "LocalDB.mdb")))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // A null argument is bound as DBNull.Value, so the column gets SQL NULL.
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// PATIENT_ID and ACCESSION_NO come from lid, so lid 2 gives P2 and A2.
        /// Microsoft.Data.Sqlite stores DateTime values as text such as 2026-02-01 00:00:00, the
        /// same form the date-literal conversion produces, so text comparison orders them by date.
        /// </summary>
        private void AddStudy(int lid, string studyId, string uid, DateTime? studyDate, string single = "S", string ideo = null, string phono = null, DateTime? studyTime = null, int? imageCount = null)
        {
            Execute("INSERT INTO PERFORMED_PROCEDURE_STEP_TBL (PERFORMED_PS_LID, STUDY_ID, STUDY_INSTANCE_UID, STUDY_DATE, PATIENT_NAME_SINGLE,"
                + " PATIENT_NAME_IDEO, PATIENT_NAME_PHONO, STUDY_TIME, IMAGE_COUNT, PATIENT_ID, ACCESSION_NO) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                lid, studyId, uid, studyDate, single, ideo, phono, studyTime, imageCount, "P" + lid, "A" + lid);
        }

        private List<string> ListedIds(string query)
        {
            return _dbAccessor.GetStudyList(query).Select(s => s.StudyID).ToList();
        }

        [Fact]
        public void StudyList_ListsStudiesWithUidInDisplayForm()
        {
            // The rows give a null single name, all three name parts, an empty single name, and
            // only a phonetic part. S5 has a null STUDY_INSTANCE_UID, which the WHERE clause
            // leaves out.
            AddStudy(1, "S1", "1.1", null, single: null);
            AddStudy(2, "S2", "1.2", new DateTime(2026, 3, 4), "Yamada^Taro", "山田^太郎", "やまだ^たろう", new DateTime(1899, 12, 30, 14, 5, 7), 3);
            AddStudy(3, "S3", "1.3", null, "", "山田^花子", "やまだ^はなこ");
            AddStudy(4, "S4", "1.4", null, null, null, "やまだ^じろう");
            AddStudy(5, "S5", null, null);

            List<Study> studies = _dbAccessor.GetStudyList(ListQuery).ToList();

            Assert.Equal(new[] { "S1", "S2", "S3", "S4" }, studies.Select(s => s.StudyID));
            // Names are expected to join the non-empty parts with '=', and a null single name
            // alone reads as an empty string.
            Assert.Equal(new[] { "", "Yamada^Taro=山田^太郎=やまだ^たろう", "山田^花子=やまだ^はなこ", "やまだ^じろう" }, studies.Select(s => s.PatientNameSingle));
            Assert.Equal(("P2", "A2", 2), (studies[1].PatientID, studies[1].AccessionNo, studies[1].PerformedPsLID));
            // Only the time part of the stored 1899-12-30 14:05:07 is expected, as HH:mm:ss; the
            // date is expected as yyyy/MM/dd.
            Assert.Equal(("2026/03/04", "14:05:07", 3), (studies[1].StudyDate, studies[1].StudyTime, studies[1].ImageCount));
            // A study with no date, time or image count is expected to show empty strings and
            // zero.
            Assert.Equal(("", "", 0), (studies[0].StudyDate, studies[0].StudyTime, studies[0].ImageCount));
        }

        [Fact]
        public void DateFilter_ListsOnlyStudiesInTheRange()
        {
            AddStudy(1, "S1", "1.1", new DateTime(2026, 1, 31));
            AddStudy(2, "S2", "1.2", new DateTime(2026, 2, 1));
            AddStudy(3, "S3", "1.3", new DateTime(2026, 2, 15));
            AddStudy(4, "S4", "1.4", new DateTime(2026, 2, 16));
            // Both bounds are inclusive: S2 on the start day and S3 on the end day are expected;
            // S1 and S4, a day outside, are not.
            DateTime? _startDate = new DateTime(2026, 2, 1);
            DateTime? _endDate = new DateTime(2026, 2, 15);

            // Jet reads a date literal month first, whatever the culture of the machine.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under en-GB, 02/01/2026 would read as 2 January. The literal conversion parses with
            // the invariant culture, so it still becomes 2026-02-01 00:00:00.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                // StudyDeleteModel.PopulateImagesWithFilter
                string query = "Select STUDY_ID, PERFORMED_PS_LID, PPS_START_DATE, PATIENT_ID, PATIENT_NAME_SINGLE, PATIENT_NAME_IDEO, PATIENT_NAME_PHONO, ";
                // The bounds become #02/01/2026 00:00:00# and #02/15/2026 00:00:00#, which
                // OleDbCommand turns into quoted SQLite text.
                query = query + " STUDY_DATE, STUDY_TIME, ACCESSION_NO, IMAGE_COUNT, HOST_OUTPUT_STATUS, MEDIA_OUTPUT_STATUS " +
                    " FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_INSTANCE_UID IS NOT NULL AND ( STUDY_DATE >= #" + string.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm:ss}", _startDate) + "# AND " +
                    " STUDY_DATE <= #" + string.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm:ss}", _endDate) + "# ) ";

                Assert.Equal(new[] { "S2", "S3" }, ListedIds(query));
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving en-GB for
                // later tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Deletion_FindsTheStudysImagesAndDeletesOnlyItsRow()
        {
            // The WHERE clause gets 'O''Neil', which the literal pattern of OleDbCommand keeps as
            // one string literal rather than a date.
            string studyId = "O'Neil";
            AddStudy(1, studyId, "1.1", null);
            AddStudy(2, "S2", "1.2", null);
            // Study lid 1 leads to code sequence 10, exposure key 100 and images 1001 and 1002.
            // Lid 2 leads to 20, 200 and image 2001, which must not be returned.
            foreach (int lid in new[] { 1, 2 })
            {
                Execute("INSERT INTO PERFORMED_CODE_SQ_TBL (PERFORMED_CODE_SQ_LID, PERFORMED_PS_LID) VALUES (@p0, @p1)", lid * 10, lid);
                Execute("INSERT INTO EXPOSURE_KEY_TBL (EXPOSURE_KEY_LID, PERFORMED_CODE_SQ_LID) VALUES (@p0, @p1)", lid * 100, lid * 10);
            }
            string addImage = "INSERT INTO EXPOSE_IMAGE_INFO_TBL (EXPOSE_IMAGE_INFO_LID, EXPOSURE_KEY_LID, MEDIA_OUTPUT_FLAG, HOST_OUTPUT_STATUS, IMAGER_OUTPUT_STATUS)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4)";
            // The values are LID, exposure key, then media, host and imager status, so image 1001
            // is expected as (1, 0, 2).
            Execute(addImage, 1001, 100, 1, 0, 2);
            Execute(addImage, 1002, 100, 0, 1, 0);
            Execute(addImage, 2001, 200, 0, 0, 0);

            // StudyDeleteModel.InitializeStudyFiles
            string query = "SELECT EXPOSE_IMAGE_INFO_LID, MEDIA_OUTPUT_FLAG, HOST_OUTPUT_STATUS, IMAGER_OUTPUT_STATUS";
            query = query + " FROM EXPOSE_IMAGE_INFO_TBL";
            query = query + " WHERE EXPOSURE_KEY_LID IN";
            query = query + " (SELECT EXPOSURE_KEY_LID FROM EXPOSURE_KEY_TBL";
            query = query + " WHERE PERFORMED_CODE_SQ_LID IN";
            query = query + " (SELECT PERFORMED_CODE_SQ_LID FROM PERFORMED_CODE_SQ_TBL";
            query = query + " WHERE PERFORMED_PS_LID IN";
            query = query + " (SELECT PERFORMED_PS_LID FROM PERFORMED_PROCEDURE_STEP_TBL";
            query = query + " WHERE STUDY_ID = '" + (studyId ?? string.Empty).Replace("'", "''") + "')))";
            List<SelectedStudyOutputInfo> images = _dbAccessor.GetImageInfoLID(query);

            Assert.Equal(new[] { (1001, 1, 0, 2), (1002, 0, 1, 0) },
                images.Select(i => (i.ExposeImageInfoLID, i.MediaOutputStatus, i.HostOutputStatus, i.ImagerOutputStatus)));

            // StudyDeleteModel.InitializeDB
            _dbAccessor.DeleteOperation("DELETE * FROM PERFORMED_PROCEDURE_STEP_TBL WHERE STUDY_ID = '" + (studyId ?? string.Empty).Replace("'", "''") + "'");

            // The DELETE * FROM reached SQLite as DELETE FROM and removed only the O'Neil row.
            Assert.Equal(new[] { "S2" }, ListedIds(ListQuery));
        }

        [Fact]
        public void Deletion_ReadsANullImageStatusAsZero_AndReportsAFailedQueryOrDelete()
        {
            AddStudy(1, "S1", "1.1", null);
            Execute("INSERT INTO PERFORMED_CODE_SQ_TBL (PERFORMED_CODE_SQ_LID, PERFORMED_PS_LID) VALUES (10, 1)");
            Execute("INSERT INTO EXPOSURE_KEY_TBL (EXPOSURE_KEY_LID, PERFORMED_CODE_SQ_LID) VALUES (100, 10)");
            // Image 1001 leaves host and imager status unset, and 1002 leaves all three unset, so
            // each NULL is expected to read as 0.
            Execute("INSERT INTO EXPOSE_IMAGE_INFO_TBL (EXPOSE_IMAGE_INFO_LID, EXPOSURE_KEY_LID, MEDIA_OUTPUT_FLAG) VALUES (1001, 100, 1)");
            Execute("INSERT INTO EXPOSE_IMAGE_INFO_TBL (EXPOSE_IMAGE_INFO_LID, EXPOSURE_KEY_LID) VALUES (1002, 100)");
            string query = "SELECT EXPOSE_IMAGE_INFO_LID, MEDIA_OUTPUT_FLAG, HOST_OUTPUT_STATUS, IMAGER_OUTPUT_STATUS FROM EXPOSE_IMAGE_INFO_TBL WHERE EXPOSURE_KEY_LID = 100";

            Assert.Equal(new[] { (1001, 1, 0, 0), (1002, 0, 0, 0) },
                _dbAccessor.GetImageInfoLID(query).Select(i => (i.ExposeImageInfoLID, i.MediaOutputStatus, i.HostOutputStatus, i.ImagerOutputStatus)));
            // A failure must reach the deletion, which then keeps the study's row.
            Assert.ThrowsAny<Exception>(() => _dbAccessor.GetImageInfoLID(query.Replace("IMAGER_OUTPUT_STATUS", "IMAGER_STATUS")));
            // The table name lacks the _TBL suffix, so the statement fails, and the failure must
            // be thrown rather than swallowed.
            Assert.ThrowsAny<Exception>(() => _dbAccessor.DeleteOperation("DELETE * FROM PERFORMED_PROCEDURE_STEP WHERE STUDY_ID = 'S1'"));
            // After both failures the connection is expected to be closed again, and S1 is still
            // listed.
            Assert.Equal(ConnectionState.Closed, _dbAccessor.LocalDBConnection.State);
            Assert.Equal(new[] { "S1" }, ListedIds(ListQuery));
        }

        [Fact]
        public void StudyList_QueryNamingAMissingColumn_GivesAnEmptyListAndClosesTheConnection()
        {
            AddStudy(1, "S1", "1.1", null);

            // Unlike GetImageInfoLID, a failing list query is expected to give an empty result
            // instead of throwing.
            Assert.Empty(ListedIds(ListQuery.Replace("IMAGE_COUNT", "IMAGE_TOTAL")));
            Assert.Equal(ConnectionState.Closed, _dbAccessor.LocalDBConnection.State);
            Assert.Equal(new[] { "S1" }, ListedIds(ListQuery));
        }
    }

    /// <summary>
    /// Reads the shipped Config files as StudyDeleteModel.LoadSetting does.
    /// </summary>
    public class ConfigFilesTests
    {
        /// <summary>
        /// Joins the path parts under Config/System/Platform/System in the test output folder and
        /// deserializes that XML file as T.
        /// </summary>
        private static T Read<T>(params string[] path)
        {
            using (StreamReader reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Config", "System", "Platform", "System", Path.Combine(path))))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        [Fact]
        public void ShippedConfig_GivesTheLocaleAndEveryKeyThatGetLocalizeValuesReads()
        {
            string locale = Read<PlatformSetting>("Platform", "PlatformSetting.xml").Locale;
            // The locale read first picks the language folder, so the dictionary is read from
            // Language/en-US.
            LocalizeDictionary dictionary = Read<LocalizeDictionary>("Language", locale, "StudyDeletionDomainExtender.xml");

            Assert.Equal("en-US", locale);
            string[] keys = { "SpecifyDuration", "Execute", "StudyList", "PatientNameHeader", "PatientIDHeader", "StudyDateHeader", "StudyTimeHeader",
                "AccessionNoHeader", "ImageCountHeader", "Close", "SelectStudyMessage", "MessageBoxTitle", "StudyDeletionConfirmationMessage",
                "StudyAbortedMessage", "StudyDeltionCompletedMessage" };
            foreach (string key in keys)
            {
                // Assert.Single fails if a key is missing or appears twice. Each entry also needs
                // a value, a font name and a positive font size.
                LocalizeInfo info = Assert.Single(dictionary.LocalizeList, i => i.Key == key);
                Assert.False(string.IsNullOrEmpty(info.Value) || string.IsNullOrEmpty(info.FontName) || info.FontSize <= 0, key);
            }
        }
    }

    /// <summary>
    /// Change notifications of the view models' base class.
    /// </summary>
    public class StudyDeleteViewModelBaseTests
    {
        /// <summary>
        /// Subclass that exposes the protected OnPropertyChanged so the test can raise any name.
        /// </summary>
        private class Notifier : StudyDeletion.ViewModel.StudyDeleteViewModelBase
        {
            public string Name { get; set; }

            public void Raise(string propertyName)
            {
                OnPropertyChanged(propertyName);
            }
        }

        [Fact]
        public void OnPropertyChanged_PassesAPropertyAndTheRefreshOfAll_AndDropsAnUnknownName()
        {
            Notifier notifier = new Notifier();
            List<string> raised = new List<string>();
            notifier.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // By INotifyPropertyChanged convention, an empty or null name means that every
            // property changed, so both are expected through. Missing names no property of
            // Notifier and is expected to be dropped.
            foreach (string name in new[] { "Name", "Missing", "", null })
            {
                notifier.Raise(name);
            }

            Assert.Equal(new[] { "Name", "", null }, raised);
        }
    }
}
