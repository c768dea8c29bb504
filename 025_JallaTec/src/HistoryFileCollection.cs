/*
 * Keeps a list of recently used files that XML serialization writes under a FileHistory root, each
 * entry saved as attributes for its name, paths, dates, app version and app type. Sorting the list
 * with the entries' CompareTo puts the most recently modified file first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonResourcesLib;

namespace JallaTec
{
    [XmlRoot("FileHistory")]
    public class HistoryFileCollection : List<HistoryFile>
    {
        #region Construction
        /// <summary>
        /// Class constructor 
        /// </summary>
        public HistoryFileCollection()
        {

        }
        #endregion
    }

    public class HistoryFile : IComparable<HistoryFile>
    {
        [XmlAttribute("FileName")]
        public string FileName { get; set; }

        [XmlAttribute("FilePath")]
        public string FilePath { get; set; }

        [XmlAttribute("ImagePath")]
        public string ImagePath { get; set; }

        [XmlAttribute("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [XmlAttribute("ModifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [XmlAttribute("AppVersionCreatedIn")]
        public string AppVersionCreatedIn { get; set; }

        /// <summary>
        /// Orifice is the value a new entry starts with before any app type is set.
        /// </summary>
        [XmlAttribute("AppType")]
        public AppTypes AppType { get; set; } = AppTypes.Orifice;

        #region Construction
        public HistoryFile() { }
        #endregion

        public int CompareTo(HistoryFile OtherFile)
        {

            // A non-null entry reports itself as smaller than null, so it sorts ahead of a null
            // entry.
            if (OtherFile == null) return -1;

            // The operands are swapped to give newest-first order: if this entry was modified on
            // the 5th and the other on the 3rd, the other's date compared to this one's is
            // negative, so this entry sorts first.
            return OtherFile.ModifiedDate.CompareTo(ModifiedDate);
        }
    }

}
