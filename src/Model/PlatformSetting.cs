/*
 * Holds one setting value, the Locale string.
 */
using System;

namespace StudyDeletion.Model
{
    /// <summary>
    /// Settingファイルの情報
    /// </summary>
    public class PlatformSetting
    {
        public String Locale { get; set; }
    }
}
