/*
 * Holds localization entries: each LocalizeInfo ties a Key to its display Value, font name, font
 * size and MaxNumber, and LocalizeDictionary lists them for the view model to match by Key.
 */
using System;
using System.Collections.Generic;

namespace StudyDeletion.Model
{
    /// <summary>
    /// Localizeの情報
    /// </summary>
    public class LocalizeInfo
    {
        public String Comment { get; set; }
        public String FontName { get; set; }
        public Int32 FontSize { get; set; }
        public String Key { get; set; }
        public String Link { get; set; }
        public Int32 MaxNumber { get; set; }
        public String Value { get; set; }
    }

    public class LocalizeDictionary
    {
        public List<LocalizeInfo> LocalizeList { get; set; }
    }
}
