/*
 * Keeps a list of recently used project files that XML serialization writes under a
 * ProjectFileHistory root, each entry saved as attributes for its name, path, dates, app version
 * and app type. Sorting the list with the entries' CompareTo puts the most recently modified
 * project first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonResourcesLib;

namespace JallaTec
{
    public class ProjectHistoryFile : IComparable<ProjectHistoryFile>
    {
        [XmlAttribute("FileName")]
        public string FileName { get; set; }

        [XmlAttribute("FilePath")]
        public string FilePath { get; set; }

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
        public ProjectHistoryFile() { }
        #endregion

        public int CompareTo(ProjectHistoryFile OtherFile)
        {
            // A non-null entry reports itself as smaller than null, so it sorts ahead of a null
            // entry.
            if (OtherFile == null) return -1;
            // The other entry's date is compared to this one's, which reverses the usual order so
            // that later modification dates sort earlier.
            return OtherFile.ModifiedDate.CompareTo(ModifiedDate);
        }
    }

    [XmlRoot("ProjectFileHistory")]
    public class ProjectHistoryFileCollection : List<ProjectHistoryFile>
    {
        #region Construction
        /// <summary>
        /// Class constructor 
        /// </summary>
        public ProjectHistoryFileCollection() { }
        #endregion
    }

}
